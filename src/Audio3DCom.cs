/*
 * Keeps an AudioSource's playback in line with the global sound flag. The flag is applied once on
 * Start and again whenever the ChangeSoundFlag event fires, which MyConfig.ResetFlagSound
 * dispatches.
 */
using UnityEngine;

public class Audio3DCom : MonoBehaviour
{
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        EventDispatcher.GameEvent.Regist(Event.ChangeSoundFlag,ChangeSoundFlagHandle);
        ChangeSoundFlagHandle();
    }

    private void OnDestroy()
    {
        EventDispatcher.GameEvent.UnRegist(Event.ChangeSoundFlag,ChangeSoundFlagHandle);
    }

    public void ChangeSoundFlagHandle()
    {
        if (MyConfig.FLAG_SOUND == SwitchType.On)
        {
            Debug.Log("播放音效");
            // Play restarts the clip even if it is already playing.
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();

        }
    }
}
