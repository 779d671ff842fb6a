/*
 * Default platform bridge whose methods do nothing or return fixed values; JsbAndroid overrides
 * some of them. Its openAdvert reports success at once by dispatching advertComplate.
 */
using UnityEngine;


public class JsbBase
{
    public virtual void init()
    {
        Debug.Log("JsbBase init ");
        
    }

    public virtual void openSplashAd()
    {
        
    }

    /// <summary>
    /// By default a video is always reported as ready.
    /// </summary>
    public virtual bool getIsCachedVideo()
    {
        return true;
    }

    public virtual void openRewardVideo()
    {
        
    }
    

    public virtual void initUserInfo()
    {
   
    }

  

    public virtual void openVibrateShort()
    {
    }
    
    
    public virtual void openVibrateLong()
    {
    }
    
    public virtual void openVibrate(int time)
    {
    }

    public virtual void sendDesktop()
    {
    }

    public virtual void showInstertView()
    {
    }
    
    
    public virtual bool getIsDesktop()
    {
        return false;
    }

    /// <summary>
    /// Sends "type,code" with code 1 synchronously, e.g. "2,1". PlatformManager.receiveAdHandle
    /// treats code 1 as success, so the handler must be registered before this is called.
    /// </summary>
    public virtual void openAdvert(AdvertType type)
    {
        EventDispatcher.GameEvent.DispatchEvent(Event.advertComplate,""+(int)type+","+1);
    }
    
    
    public virtual void playMusic(string url,int loop = 0)
    {
    }
    
    public virtual void stopMusic()
    {
    }
    
    public virtual void playSound(string url,float v = 1f)
    {
    }

    public virtual void openGame(string name)
    {
    }

    public virtual void intoGame()
    {
        
    }
    
    public virtual void exitGame()
    {
        
    }
    
    public virtual void hideBannder()
    {
        
    }
    
    
    public virtual void showBannder()
    {
        
    }

    /// <summary>
    /// The unzip and box-ad checks both report false by default.
    /// </summary>
    public virtual bool getIsUnZip()
    {
        return false;
    }

    public virtual bool getIsBoxAd()
    {
        return false;
    }
    

    public virtual void CallJsb(string javaFuncName)
    {
      
    }
    public virtual void CallJsb(string javaFuncName,string args)
    {
      
    }
    /// <summary>
    /// Returns default(T), e.g. false for bool or null for reference types.
    /// </summary>
    public virtual T CallJsb<T>(string javaFuncName)
    {
        return default;
    }
    
    public virtual void CallJsb(string javaFuncName,int type)
    {
      
    }
}
