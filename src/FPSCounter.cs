/*
 * Measures frame rate and shows it on the attached GUIText. Start launches one endless coroutine
 * that, every frequency seconds, divides the frames counted by the real time elapsed and writes
 * the rounded rate as text.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour
{
    public int FramesPerSec { get; protected set; }

    public float frequency = 0.5f;

    private void Start()
    {
        StartCoroutine(FPS());
    }
    private IEnumerator FPS()
    {
        for (;;)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // For example, 30 frames over 0.5 seconds gives 60, shown as "60 fps".
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            gameObject.guiText.text = FramesPerSec.ToString() + " fps";
        }
    }
}
