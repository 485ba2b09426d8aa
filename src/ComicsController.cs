/*
 * Plays an intro comic once. On the first run it pauses time, hides the main menu and reveals
 * frames one by one, either every five real seconds or when the player presses the button. A
 * PlayerPrefs flag marks the comic as seen, and later runs destroy it at once. Destroying it
 * restores the time scale and the menu, whether by Escape, after the last frame or on a repeat
 * run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using FentaTia;

public class ComicsController : MonoBehaviour
{
    public static ComicsController Instance;

    public Sprite buttonFinalSprite;
    public GameObject UIComicsButton;
    public GameObject[] frames;

    int index;

    bool isHelping = true;

    void Awake()
    {
        Instance = this;
        // Awake already reveals the first frame, so index is 1 before Start runs, even on a run
        // where Start then destroys the object.
        ButtonComicsNextStep();
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("IntroComics"))
        {
            Destroy(gameObject);
        }
        else
        {
            Time.timeScale = 0;
            PlayerPrefs.SetInt("IntroComics", 1);
            if (MainMenu.instance != null)
            {
                MainMenu.instance.gameObject.SetActive(false);
            }
            StartCoroutine(ComicsHelper());
        }
        transform.SetAsLastSibling();
    }

    IEnumerator ComicsHelper()
    {
        while (index < frames.Length && isHelping)
        {
            // The wait uses real time because timeScale is 0 while the comic shows.
            yield return StartCoroutine(GameExtensions.CR_WaitForRealSeconds(5.0f));

            if (isHelping)
            {
                ButtonComicsNextStep();
            }
        }
    }

    public void ButtonProceedComics()
    {
        // As soon as the player presses the button, the player should be able to control the comics themselves
        if (isHelping)
        {
            isHelping = false;
        }

        ButtonComicsNextStep();
    }

    void ButtonComicsNextStep()
    {
        // With three frames, the call that shows the third frame switches the button to its final
        // sprite, and the next call destroys the comic.
        if (index + 1 == frames.Length)
        {
            UIComicsButton.GetComponent<Image>().sprite = buttonFinalSprite;
        }
        if (index < frames.Length)
        {
            frames[index].GetComponent<Animator>().SetTrigger("ActivateFrame");
            index++;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        Instance = null;
        Time.timeScale = 1;

        if (MainMenu.instance != null && !MainMenu.instance.gameObject.activeInHierarchy)
        {
            MainMenu.instance.gameObject.SetActive(true);
        }
    }
}
