/*
 * Cycles the asteroid themes in themeList over play time. A coroutine checks every half second
 * whether level time, minus the time spent in boss fights, has passed the accumulated duration. If
 * so, it enables the next theme, fades the current one and starts the next one's planet, until the
 * last theme in the list is reached. The current theme and duration are static, so GetCurrentTheme
 * is readable from other classes. Fade-finished events from themes are re-raised through this
 * class's own static event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AsteroidThemeManager : MonoBehaviour
{
    private static AsteroidThemeManager instance = null;
    public static AsteroidThemeManager Instance { get { return instance; } } 
	
    [SerializeField] AsteroidTheme defaultTheme;
    public AsteroidTheme[] themeList;

    private static AsteroidTheme currentTheme; 
    private static bool isThemeLooped = false;
    private static float globalThemeDuration;

    [SerializeField] private float themeDuration = 60.0f;
    [SerializeField] private float fadeTimeMultiplier = 0.2f;

    public static AsteroidTheme GetCurrentTheme { get { return currentTheme; } }


    void Awake()
    {
        instance = this;

        currentTheme = defaultTheme;
        isThemeLooped = false;
    }

    void Start()
    {
        // IsDurationOverrided is true when a theme's override is 0, and then the global
        // themeDuration is used. Otherwise the theme's own duration applies. The test reads
        // defaultTheme and the value reads currentTheme, which Awake set to the same object.
        globalThemeDuration = IsDurationOverrided(defaultTheme) ? themeDuration : currentTheme.ThemeDurationOverride;
        
        AsteroidTheme.OnFadeFinished += new AsteroidThemeEventHandler(AsteroidTheme_OnFadeFinished);
        StartCoroutine(SlowUpdate());
    }

    void OnDestroy()
    {
        AsteroidTheme.OnFadeFinished -= AsteroidTheme_OnFadeFinished;
    }

    void AsteroidTheme_OnFadeFinished(System.Object source, AsteroidThemeEventArgs e)
    {
        // This re-raises the event with currentTheme, which by then is the theme that replaced the
        // faded one. It also needs a subscriber.
        OnFadeFinished(source, new AsteroidThemeEventArgs(currentTheme));
    }

    IEnumerator SlowUpdate()
    {
        while (!isThemeLooped)
        {
            // Boss-fight time is subtracted, so themes advance only during regular play.
            float timeSinceLevelLoad = Time.timeSinceLevelLoad - GameMechanics.instance.TotalTimeofBossfight;
            if (timeSinceLevelLoad > globalThemeDuration)
            {
                AsteroidTheme nextTheme = GetNextTheme();
                // GetNextTheme returns the current theme when it is last in themeList. That sets
                // isThemeLooped, so no further switch happens and the loop ends.
                if (nextTheme == currentTheme)
                {
                    isThemeLooped = true;
                    yield return null;
                }
                // Durations accumulate. With the default of 60 and no overrides, the first switch
                // comes at 60 s and the second at 120 s.
                globalThemeDuration = globalThemeDuration + (IsDurationOverrided(nextTheme) ? themeDuration : nextTheme.ThemeDurationOverride);
                if (!isThemeLooped)
                {
                    nextTheme.enabled = true;
                    currentTheme.StartFade();
                    currentTheme = nextTheme;
                    nextTheme.StartPlanet();
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    AsteroidTheme GetNextTheme()
    {
        for (int i = 0; i < themeList.Length; i++)
        {
            if (i == (themeList.Length - 1) && themeList[i] == currentTheme)
            {
                return themeList[i];
            }
            if (themeList[i] == currentTheme)
            {
                return themeList[i + 1];
            }
        }
        // This is reached when currentTheme is absent from themeList, for example if defaultTheme
        // is not an entry of it.
        throw new Exception("Theme array does not contain current theme.");
    }

    void ChangeTheme(AsteroidTheme newTheme)
    {
        currentTheme.StartFade(fadeTimeMultiplier);
        currentTheme = newTheme;
        currentTheme.StartPlanet();
    }

    bool IsDurationOverrided(AsteroidTheme theme)
    {
        if (theme.ThemeDurationOverride == 0f)
        {
            return true;
        }
        return false;
    }

    public static event AsteroidThemeEventHandler OnFadeFinished;
}

public delegate void AsteroidThemeEventHandler(object source, AsteroidThemeEventArgs e);

public class AsteroidThemeEventArgs : EventArgs
{
    private String EventInfo;

    public AsteroidThemeEventArgs(AsteroidTheme currentTheme)
    {
        CurrentTheme = currentTheme;
    }

    public AsteroidTheme CurrentTheme { get; set; }
}
