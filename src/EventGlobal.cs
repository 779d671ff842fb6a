/*
 * Receives a comma-separated string whose first field is a numeric event id. The remaining fields
 * are rejoined with commas as the payload, e.g. "5,a,b" dispatches id 5 with "a,b".
 */
using UnityEngine;

public class EventGlobal : MonoBehaviour
{
    public void CallEvent(string param)
    {
        string[] parts = param.Split(',');
        string p = "";
        for(int i = 1;i< parts.Length;i ++)
        {
            if (p != "") p += ",";
            p += parts[i];
        }
        EventDispatcher.GameEvent.DispatchEvent(int.Parse(parts[0]), p);
    }
}
