/*
 * Runs a loading screen. On the first Awake in the process, it turns off Unity Analytics and
 * performance reporting, records the start time, sets up the config, sign-in, skin and platform
 * managers, opens a splash ad and reports a loading event. Every Awake, it also starts an async
 * load of LoadManager.NextRunScene and copies the load progress onto the slider every 0.1 seconds
 * until the scene activates.
 */
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadView : MonoBehaviour
{
    public Slider slider;
    public static LoadView Instance;

    public PlatformType platform;

    private AsyncOperation operation;
    private AsyncOperation async;
    private float progressValue;
    private string sceneName;

    /// <summary>
    /// This flag is static, so the one-time setup in Awake is skipped when the loading scene is
    /// entered again later in the same run.
    /// </summary>
    private static bool isLogin = false;

    private void Awake()
    {
        Instance = this;
        if (!isLogin)
        {
            Analytics.enabled = false;
            Analytics.deviceStatsEnabled = false;
            Analytics.initializeOnStartup = false;
            Analytics.limitUserTracking = false;
            PerformanceReporting.enabled = false;
            
            MyConfig.curTime = System.DateTime.Now;
            isLogin = true;
            ModelManager.getInstance().initConfig();

            MyConfig.initFlag();

            SigninManager.getInstance().init();
            SkinManager.getInstance().init();

            PlatformManager.init(platform);

            PlatformManager.Jsb.openAdvert(AdvertType.OpenScreen);
            DataReportManager.getInstance().Repert(DataReportEventId.startLoading);
        }

        LoadScene(LoadManager.NextRunScene);
    }


    public void LoadScene(string scene)
    {
        sceneName = scene;
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(0.1f);
        async = SceneManager.LoadSceneAsync(sceneName);
        // Activation is held back, so progress stops at 0.9. The loop below shows that as a full
        // slider and then allows activation. Only then can isDone turn true and end the loop.
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            if (async.progress < 0.9f)
            {
                progressValue = async.progress;
            }
            else
            {
                progressValue = 1f;
            }
            slider.value = progressValue;
            if (progressValue >= 0.9)
            {
                async.allowSceneActivation = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
