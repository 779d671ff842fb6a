/*
 * Switches scenes through a loading scene. LoadScene stores the requested name in the static
 * NextRunScene and opens the scene named by LoadSceneName instead.
 */
using UnityEngine;

public class LoadManager
{

    public static string NextRunScene = "Main";
    public static string LoadSceneName = "Load";
    public static string MainSceneName = "Main";
    public static string GameSceneName = "SampleScene";


    public static void LoadScene(string name)
    {
        LoadManager.NextRunScene = name;
        UnityEngine.SceneManagement.SceneManager.LoadScene(LoadSceneName);
    }
}
