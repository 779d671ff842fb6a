using UnityEngine;

public class EventGlobal : MonoBehaviour
{
    public void CallEvent(string param)
    {
        string[] cast = param.Split(',');
        string p = "";
        for(int i = 1;i< cast.Length;i ++)
        {
            if (p != "") p += ",";
            p += cast[i];
        }
        EventDispatcher.GameEvent.DispatchEvent(int.Parse(cast[0]), p.ToString());
    }
}
