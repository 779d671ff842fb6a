/*
 * Shows the frame rate in a UI Text, refreshed every frequency seconds by a coroutine that loops
 * while the object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public Text FPS;
    internal float frequency = 0.5F; // The update frequency of the fps
    internal int framesPerSec;
    void Start()
    {
        StartCoroutine(updateFPS());
    }
    IEnumerator updateFPS()
    {
        while (true)
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Display it
            framesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            FPS.text = framesPerSec.ToString();
        }
    }
}
