/*
 * Drives a full-screen UI Image used as a colour flash, fading its alpha in coroutines; a static
 * instance lets other scripts start a flash.
 */
using UnityEngine;
using System.Collections;

public class FlashScreen : MonoBehaviour {
    public static FlashScreen instance;

    void Awake()
    {
        instance = this;
    }
    public IEnumerator CR_FlashScreen()
    {
        Color c = GetComponent<UnityEngine.UI.Image>().color;
        
        GetComponent<UnityEngine.UI.Image>().color = new Color(c.r,c.g,c.b, 1);
        // Alpha drops by 0.01 per frame starting from 2, so the loop runs for about 200 frames
        // however long they take.
        float alplhaValue = 2f;
        while(alplhaValue >= 0)
        {
            GetComponent<UnityEngine.UI.Image>().color = new Color(c.r, c.g, c.b, alplhaValue);
            yield return null;
            alplhaValue -= 0.01f;
        }
    }
    Color color
    {
        get { return GetComponent<UnityEngine.UI.Image>().color; }
        set { GetComponent<UnityEngine.UI.Image>().color = value; }
    }
    public void Flash(Color startColor, float duration = 0.5f, float colorStartHoldingDuration = 0.0f, bool sinFade = true)
    {      
        StartCoroutine(CR_Flash(startColor,duration,colorStartHoldingDuration,sinFade));
    }
    IEnumerator CR_Flash(Color c, float duration = 0.5f, float colorStartHoldingDuration=0.0f, bool sinFade = true)
    {
        float timer = 0;

        // Moving the image to the last sibling draws it above its siblings during the flash; at
        // the end it is moved back to first.
        transform.SetAsLastSibling();
        color = new Color(c.r, c.g, c.b, 1);
        // The hold uses unscaled time, while the fade below advances with scaled Time.deltaTime.
        yield return FentaTia.GeekyExtensions.WaitForUnscaledSeconds(colorStartHoldingDuration);
        while (timer<duration)
        {
            float t = timer / duration;

            if (sinFade)
            {
                // Squaring t makes the fade start slowly: with duration 0.5 and timer 0.25, t
                // becomes 0.25 and alpha 0.75.
                t = t * t;
            }
               
            float alplhaValue = Mathf.Lerp(1f, 0f, t);                 
            color = new Color(color.r,color.g,color.b,alplhaValue);
            timer += Time.deltaTime;
            yield return null;
            
        }
        color = new Color(color.r, color.g, color.b, 0);
        transform.SetAsFirstSibling();
    }
}
