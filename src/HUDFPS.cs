using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the average frame rate once per interval and colours it red below 10, yellow below 30 and
/// green otherwise.
/// </summary>
public class HUDFPS : MonoBehaviour
{
    public Text guiFPS;
    public float updateInterval = 0.5F;

    float accum = 0; // FPS accumulated over the interval
    int frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.unscaledDeltaTime;
        // Each frame adds its instantaneous rate, scaled by timeScale. At timeScale 0 this adds 0,
        // so a paused game reads 0 FPS.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // The per-frame rates are averaged, not total frames divided by elapsed time. For
            // example, 30 frames whose rates sum to 1800 show 60.
            float fps = accum / frames;
            string format = System.String.Format("FPS: {0:F2}", fps);
            guiFPS.text = format;

            if (fps < 10)
                guiFPS.color = Color.red;
            else
                if (fps < 30)
                    guiFPS.color = Color.yellow;
                else
                    guiFPS.color = Color.green;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;

        }
    }


}
