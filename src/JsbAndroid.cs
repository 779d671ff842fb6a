/*
 * Android bridge: each CallJsb overload lazily fetches Unity's current Activity once, caches it,
 * and calls the named Java method on it with an optional int or string argument. The advert,
 * video-cache and vibration members map onto those calls.
 */
using UnityEngine;

public class JsbAndroid:JsbBase
{
    /// <summary>
    /// Cached current Activity, filled on the first CallJsb call.
    /// </summary>
    private AndroidJavaObject javaObj; 
    
     
    //获取android类
    const string JAVA_NAME = "com.unity3d.player.UnityPlayer";


    public override void init()
    {
        
    }

    public override void openAdvert(AdvertType type)
    {

        // An open-screen advert first calls the Java "init" method; then every type goes through
        // "openAdvert" with the enum's int value.
        if (type == AdvertType.OpenScreen)
        {
            CallJsb("init");
        }
        CallJsb("openAdvert", (int)type);
    }

    public override void CallJsb(string javaFuncName)
    {
        if (javaObj == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass(JAVA_NAME);
            javaObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        javaObj.Call(javaFuncName);
        
        
      
    }
    public override void CallJsb(string javaFuncName,int type)
    {
        if (javaObj == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass(JAVA_NAME);
            javaObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        javaObj.Call(javaFuncName,type);
      
    }
    public override void CallJsb(string javaFuncName,string args)
    {
        if (javaObj == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass(JAVA_NAME);
            javaObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        javaObj.Call(javaFuncName,args);
      
    }
    public override T CallJsb<T>(string javaFuncName)
    {
        if (javaObj == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass(JAVA_NAME);
            javaObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
      return  javaObj.Call<T>(javaFuncName);
        
      
    }

    public override bool getIsCachedVideo()
    {
        // Returns the Java method's boolean result, unlike JsbBase, which always reports true.
        return CallJsb<bool>("getIsCachedVideo");
    }

    public override void openVibrate(int time)
    {
        CallJsb("openVibrate", time);
    }
    
    /// <summary>
    /// Short and long vibration differ only in the time passed: 100 versus 500.
    /// </summary>
    public override void openVibrateShort()
    {
        openVibrate(100);
    }
    
    
    public override void openVibrateLong()
    {
        openVibrate(500);
    }
    
    
}
