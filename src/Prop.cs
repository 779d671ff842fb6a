using UnityEngine;

public class Prop : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Role")
        {
            Role role = other.GetComponent<Role>();
            MultiplicativeModifier am = new MultiplicativeModifier();
            am.cd = 3;
            am.modifiers.speed = 2;
            role.AddModifiers(am);
        }
    }
    
}
