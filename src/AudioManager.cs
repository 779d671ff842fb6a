/*
 * Plays background music and sound effects on two separate AudioSources. Clips are loaded by name
 * from Resources under MyConfig.AudioDir, and each kind of audio has its own on/off config flag.
 * Awake stores the instance in the static Am field, so other code reaches it through
 * AudioManager.Am once this object has awoken.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Am;
    public AudioSource MusicPlayer;
    public AudioSource SoundPlayer;
    void Awake()
    {
        Am = this;
    }
    public void PlayMusic(string name)
    {
        if (MyConfig.FLAG_MUSIC == SwitchType.On)
        {
            if(!MusicPlayer.isPlaying)
            {
                MusicPlayer.Stop();
            }         
            AudioClip clip = Resources.Load<AudioClip>(MyConfig.AudioDir + name);
            MusicPlayer.clip = clip;
            MusicPlayer.Play();
        }
    }
    public void StopMusic()
    {
        MusicPlayer.Stop();
    }
    public void PlaySound(string name)
    {
        if (MyConfig.FLAG_SOUND == SwitchType.On)
        {
            AudioClip clip = Resources.Load<AudioClip>(MyConfig.AudioDir + name);
            SoundPlayer.clip = clip;           
            // PlayOneShot lets a new sound overlap one that is still playing instead of cutting it
            // off.
            SoundPlayer.PlayOneShot(clip);
        }
    }
    public void PlayBtnSound()
    {
        this.PlaySound("btn_click_1");        
    }
}
