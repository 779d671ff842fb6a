/*
 * Picks the platform bridge once in init and wraps reward adverts. openAdvert stores the callbacks
 * in static fields and listens for advertComplate, and receiveAdHandle invokes success or fail and
 * then stops listening.
 */
using UnityEngine;
using DG.Tweening;
using LitJson;


public class PlatformManager
{
    public static JsbBase Jsb;

    public static PlatformType platform;
    //方法
    private static SuccessCallBack success;

    private static FailCallBack fail;

    public static void init(PlatformType p)
    {
        platform = p;
        // Android and IOS get their own bridges; the listed mini-game platforms and any other
        // value keep the plain JsbBase.
        JsbBase js = new JsbBase();
        if (platform == PlatformType.Android)
        {
            js = new JsbAndroid();
        }
        else if (platform == PlatformType.OppoMinGame || platform == PlatformType.TTMinGame ||
                 platform == PlatformType.VivoMinGame || platform == PlatformType.QQMinGame ||
                 platform == PlatformType.BaiDuMinGame || platform == PlatformType.WXMinGame)
        {
        }
        else if (platform == PlatformType.IOS)
        {
            js = new JsbIos();
        }


        js.init();
        
        Jsb = js;
    }

    
    public static void openAdvert(AdvertType type, SuccessCallBack success,FailCallBack fail)
    {
        PlatformManager.success = success;
        PlatformManager.fail = fail;
        
        
        // Registering before opening matters because JsbBase dispatches advertComplate
        // synchronously inside openAdvert.
        EventDispatcher.GameEvent.Regist<string>(Event.advertComplate,receiveAdHandle);
        Jsb.openAdvert(AdvertType.ExcitationVideo);
    }

    

    public static void receiveAdHandle(string p)
    {
        // Expects "type,code"; code 1 means success and anything else means fail, e.g. "3,0" calls
        // fail.
        string[] pp = p.Split(',');
        int type = int.Parse(pp[0]);
        int code = int.Parse(pp[1]);
        if (code == 1)
        {
            success();
        }
        else
        {
            fail();
        }
        
        EventDispatcher.GameEvent.UnRegist<string>(Event.advertComplate,receiveAdHandle);

    }
}
