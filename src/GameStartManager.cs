/*
 * Sets up the menu scene. Awake spawns the intro story, registers the singleton, signs in to
 * Google Play on handheld devices, counts the launch and follows music toggles. Start initialises
 * the store and profile, grants the first ship, writes default settings, applies sound and music
 * state and starts the satellite and Facebook coroutines. On the first launch Start opens the
 * store window and removes the main menu. OnDestroy removes the music subscription made in Awake.
 */
using System;
using System.Collections;
using GooglePlayGames;
using Soomla;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// ReSharper disable once CheckNamespace

public class GameStartManager : MonoBehaviour
{
    public static GameStartManager instance;

    public GameObject mainMenu;

    public Sprite socialSprite_ON;
    public Sprite socialSprite_OFF;

    public GameObject WindowStorePrefab;
    public GameObject windowFBConnectPrefab;
    public GameObject IntroStoryPrefab;
    public GameObject[] arrayOfSputniks;

    void Awake()
    {
        GameStaticExtensions.Spawn(IntroStoryPrefab);
        instance = this;
        // Time.timeScale is global and carries over between scenes; Start sets it again as well.
        Time.timeScale = 1f;

        InitializeGooglePlay();
        // Called with true here; Start calls it with false and treats a result of 1 as the first
        // launch.
        GameExtensions.GameLaunchesCounter(true);
        OptionsController.OnMusicStateChanged += OptionsController_OnMusicStateChanged;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void OptionsController_OnMusicStateChanged(bool isActive)
    {
        if (isActive) Camera.main.GetComponent<AudioSource>().Play();
        else Camera.main.GetComponent<AudioSource>().Pause();
    }

    /// <summary>
    /// The callback swaps the sprite of the object named socialButtonGP: socialSprite_OFF after
    /// sign-in succeeds, socialSprite_ON after it fails.
    /// </summary>
    private void InitializeGooglePlay()
    {
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            PlayGamesPlatform.Activate();

            if (!Social.localUser.authenticated)
                Social.localUser.Authenticate(success =>
                {
                    if (success)
                    {
                        Debug.Log("Social (Google Play/Game center): Authenticated");
                        GameObject.Find("socialButtonGP").GetComponent<Image>().sprite = socialSprite_OFF;
                    }
                    else
                    {
                        Debug.Log("Social (Google Play/Game center): Not Authenticated");
                        GameObject.Find("socialButtonGP").GetComponent<Image>().sprite = socialSprite_ON;
                    }
                });
        }
    }

    void Start()
    {
        FlashScreen.instance.Flash(GameExtensions.BackgroundLoadingColor, 0.5f, 0f);
        GameStaticExtensions.FillScreen(GameObject.Find("bg1"));

        if (!SoomlaStore.Initialized) SoomlaStore.Initialize(new StoreAsset());
        SoomlaProfile.Initialize();

        // Grants ship 1 and selects it when it is not owned or no ship type is stored.
        if (StoreAsset.SHIP1_GOOD.GetBalance() == 0 || !PlayerPrefs.HasKey("shipType"))
        {
            StoreAsset.SHIP1_GOOD.Buy(StoreAsset.SHIP1_GOOD.ItemId + ":purchased");
            PlayerPrefs.SetInt("shipType", 1);
        }

        if (!PlayerPrefs.HasKey("soundActive"))
        {
            PlayerPrefs.SetInt("soundActive", 1);
        }

        if (!PlayerPrefs.HasKey("musicActive"))
        {
            PlayerPrefs.SetInt("musicActive", 1);
        }

        if (!PlayerPrefs.HasKey("vibroActive"))
        {
            PlayerPrefs.SetInt("vibroActive", 1);
        }

        if (!PlayerPrefs.HasKey("controlType"))
        {
            PlayerPrefs.SetString("controlType", "tap");
        }

        if (!PlayerPrefs.HasKey("sensitivityValue"))
        {
            PlayerPrefs.SetFloat("sensitivityValue", 4.0f);
        }

        // soundActive sets the global listener volume, so 0 mutes every source that does not
        // ignore it.
        if (PlayerPrefs.GetInt("soundActive") == 1)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }

        if (PlayerPrefs.HasKey("musicActive"))
        {
            // The music source ignores the listener volume, so musicActive alone decides whether
            // music plays.
            GetComponent<AudioSource>().ignoreListenerVolume = true;
            if (PlayerPrefs.GetInt("musicActive") == 1)
                GetComponent<AudioSource>().Play();
            else
                GetComponent<AudioSource>().Stop();
        }

        Time.timeScale = 1f;
        StartCoroutine(CR_SputnikSpawner(10f));
        StartCoroutine(CR_ProposeFacebookLogin());

        if (GameExtensions.GameLaunchesCounter(false) == 1)
        {
            var window = GameStaticExtensions.Spawn(WindowStorePrefab);

            if (window.tag == "Garage")
                window.GetComponent<GarageController>().OpenGarage(true);

            Object.Destroy(MainMenu.instance.gameObject);
        }
    }

    void OnDestroy()
    {
        OptionsController.OnMusicStateChanged -= OptionsController_OnMusicStateChanged;
    }

    /// <summary>
    /// After half a second, with no Facebook session and no connect window, this counts starts in
    /// fbgamescounter. The window opens when the count exceeds 4, and the count then resets, so it
    /// appears on every sixth such start.
    /// </summary>
    IEnumerator CR_ProposeFacebookLogin()
    {
        yield return new WaitForSeconds(0.5f);
        if (!FB.IsLoggedIn && !FindObjectOfType<UIFacebookConnect>())
        {
            if (PlayerPrefs.GetInt("fbgamescounter") > 4)
            {
                PlayerPrefs.SetInt("fbgamescounter", 0);
                GameStaticExtensions.Spawn(windowFBConnectPrefab);
            }
            else
            {
                PlayerPrefs.SetInt("fbgamescounter", PlayerPrefs.GetInt("fbgamescounter") + 1);
            }
        }
    }

    /// <summary>
    /// The first satellite comes after baseApproximateFrequency seconds; later gaps vary by a sixth
    /// either way, 8.33 to 11.67 seconds for 10.
    /// </summary>
    IEnumerator CR_SputnikSpawner(float baseApproximateFrequency)
    {
        var freq = baseApproximateFrequency;
        while (true)
        {
            yield return new WaitForSeconds(freq);
            var tmpObject = Instantiate(arrayOfSputniks[UnityEngine.Random.Range(0, arrayOfSputniks.Length)]);
            tmpObject.GetComponent<SpriteRenderer>().sortingOrder = 100;
            freq = UnityEngine.Random.Range(baseApproximateFrequency - baseApproximateFrequency / 6f,
                baseApproximateFrequency + baseApproximateFrequency / 6f);
            yield return null;
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
