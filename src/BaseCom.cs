/*
 * Base component offering virtual no-op hooks for subclasses to override: each Attacked overload
 * reports false by default, while RemoveObs and addExp do nothing.
 */
using UnityEngine;

public class BaseCom : MonoBehaviour
{
    
    
    public virtual bool Attacked(float attack)
    {

        return false;
    }
    
    public virtual bool Attacked(float attack, BaseCom target)
    {

        return false;
    }
    
    public virtual bool Attacked(float attack, Role target)
    {

        return false;
    }
    
    public virtual bool Attacked(float attack, ChasingPeopleDinosaur target)
    {

        return false;
    }
    
    public virtual void RemoveObs(BaseCom com)
    {

       
    }


    public virtual void addExp(float exp)
    {
        
    }
}
