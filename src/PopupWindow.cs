using UnityEngine;
using System.Collections;

/// <summary>
/// A popup that slides in from above while darkening its background, and slides out downward before
/// it is destroyed.
/// </summary>
public class PopupWindow : MonoBehaviour
{
    RectTransform popupWindow;
    float windowHeight;
    public bool muteFadeSounds; //mute audio clip for a fading in/out
    [SerializeField] AudioClip FadeInSound, FadeOutSound;
    bool isClosing;
    bool isFading;

    void Start()
    {
        //Note: PopupWindow is an empty RectTransform with layout container in it
        popupWindow = transform.GetChild(0).gameObject.GetComponent<RectTransform>();
        // The window starts one screen height plus its own height above the centre, so it is fully
        // off screen.
        windowHeight = popupWindow.rect.height;

        //sets above screen
        popupWindow.anchoredPosition = new Vector2(0, Screen.height + windowHeight);

        // sets empty(transparent) background
        GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0f);

        //begins an animation fading in
        StartCoroutine(CR_Fade(Vector2.zero, 0.5f));

        if (!muteFadeSounds)
            FadeInSound.Play();
    }

    void Update()
    {
        //destroys the current game object if another one (kind of "PopupWindow") has been found
        if (GameObject.FindGameObjectWithTag("options") || GameObject.FindGameObjectWithTag("store"))
            Destroy(gameObject);

        //to exit if Esc is pressed
        if(Input.GetKeyDown(KeyCode.Escape))
            CloseWindow();
    }

    public void CloseWindow()
    {
        //close the window only if this is the last in order
        if (!isClosing && !isFading)
        {
            var lastWindow = GameExtensions.GetLastSibling<PopupWindow>(transform.parent);
            // Only the topmost sibling popup closes, so Escape dismisses one window at a time.
            if (lastWindow.GetInstanceID() == GetInstanceID())
            {
                isClosing = true;
                StartCoroutine(CR_CloseWindow());

                if (!muteFadeSounds)
                    FadeOutSound.Play();
            }
        }
    }
    IEnumerator CR_CloseWindow()
    {
        // The close animation always fades the background back to an alpha of 0.
        yield return StartCoroutine(CR_Fade(new Vector2(0, -(Screen.height + windowHeight)), 0, 0.5f));
        Destroy(gameObject);
    }

    IEnumerator CR_Fade(Vector2 endPos, float endAlpha, float duration = 1)
    {
        float timer = 0;
        Color startColor = GetComponent<UnityEngine.UI.Image>().color;
        float alpha = startColor.a;

        isFading = true;

        // Ends when the whole-unit positions match. Because t is squared and grows about 1.5×
        // faster than real time, the lerp reaches the end after about 0.67s for a duration of 1.
        // Unscaled time keeps the animation running while the game is paused.
        while ((int)popupWindow.anchoredPosition.y != (int)endPos.y)
        {
            float t = timer / duration;
            t *= t;
            popupWindow.anchoredPosition = Vector2.Lerp(popupWindow.anchoredPosition, endPos, t);

            alpha = Mathf.Lerp(startColor.a, endAlpha, timer / duration);
            GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(startColor, new Color(0f, 0f, 0f, alpha), timer / duration);

            timer += Time.unscaledDeltaTime * 1.5f;
            yield return null;
        }

        isFading = false;
    }
}
