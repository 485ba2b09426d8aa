using UnityEngine;
using Soomla.Store;

/// <summary>
/// Shows a control-scheme hint that fades in, then fades out and destroys itself; it appears on at
/// most a few scene loads, counted in PlayerPrefs.
/// </summary>
public class Hint : MonoBehaviour {

    public Sprite[] hints;
    public float timerDelay = 2f; //delay after wich the hint would appear
    public float appearSpeed = 1.2f; //speed of a hint's appearing
    public float disappearSpeed = 1.2f; //speed of a hint's disappearing
    public float lifeTime = 2f; //hint life time is sum of a hint's: appeating + disappearing + appeared all the way
    public float scaleMultiplier = 8f; //an UI element scale multiplier (for different display size)

    private float colorValue; //for setting an alpha color value
    private bool mustDisappear; //whether the hint has started to disappear

    void Awake()
    {
        // The first load stores 0, and each later load adds 1 until the stored value reaches 4;
        // from then on the hint is destroyed at once.
        if (PlayerPrefs.HasKey("hint_counter"))
        {
            if (PlayerPrefs.GetInt("hint_counter") >= 4)
                Destroy(gameObject);
            else
                PlayerPrefs.SetInt("hint_counter", PlayerPrefs.GetInt("hint_counter") + 1);
        }
        else
        {
            PlayerPrefs.SetInt("hint_counter", 0);
        }

        colorValue = timerDelay; //for a delay
        // The alpha always starts at 0, so timerDelay has no effect here; the line above is
        // overwritten.
        colorValue = 0;
    }

    /// <summary>
    /// Setting the counter back to 0 lets the hint show again on the next few loads.
    /// </summary>
    public static void ResetHintsCounter()
    {
        PlayerPrefs.SetInt("hint_counter", 0);
    }

    void Start()
    {
        //setup the corresponding image of a hint
        if (PlayerController.controlType == "tap" || PlayerController.controlType == "keys")
        {
            // Only these control types pick a sprite; any other value keeps the sprite set on the
            // prefab.
            GetComponent<SpriteRenderer>().sprite = hints[0];
        }
        else if (PlayerController.controlType == "rotate")
        {
            GetComponent<SpriteRenderer>().sprite = hints[1];
        }
        else if (PlayerController.controlType == "drag")
        {
            GetComponent<SpriteRenderer>().sprite = hints[2];
        }
        //end setup
        gameObject.FillScreen(); //the game object would occupy the whole screen
    }

    void Update()
    {
        appear(); //showing the hit
        disappear(); //hiding the hint

        // Any positive game-over state removes the hint, even in the middle of a fade.
        if (GameMechanics.instance.game_isGameover > 0)
        {
            Destroy(gameObject);
        }
    }

    private void appear()
    {
        if (!mustDisappear)
        {
            // Alpha climbs past 1 up to lifeTime, and the colour clamps it at full opacity. With
            // speed 1.2 and lifeTime 2, that is about 0.83s to reach full opacity and 1.67s to
            // reach lifeTime. The fade-out then takes the same 1.67s, and only the last 0.83s of
            // it is visible.
            colorValue += appearSpeed * Time.deltaTime;
            GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, colorValue); //changes gameObject color respective to the seted values

            if (colorValue >= lifeTime)
            {
                mustDisappear = true;
            }
        }
    }

    private void disappear()
    {
        if (mustDisappear)
        {
            colorValue -= disappearSpeed * Time.deltaTime;
            GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, colorValue);

            if (colorValue <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
