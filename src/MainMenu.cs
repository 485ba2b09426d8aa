/*
 * Drives the main-menu social buttons and shares itself through the static instance while the menu
 * exists. Start removes the sign-in button if the Social local user is already signed in. After a
 * successful Google Play sign-in or Facebook login, an achievement is reported. If that report
 * succeeds while the "a1" preference is absent, the player gets 50 coins. Facebook login results
 * come back through FBAuthCallback, which also resets the menu clone's position.
 */
using UnityEngine;
using GooglePlayGames;
using Facebook;
using UnityEngine.Advertisements;
using Soomla.Store;

public class MainMenu : MonoBehaviour
{
    //Set up instance of MainMenu to be able to reference it from other scripts
    public static MainMenu instance;

    public GameObject button_play;
    public GameObject button_leaderboards;
    public GameObject button_achievements;
    public GameObject button_options;
    public GameObject button_GPG;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (Social.localUser.authenticated)
        {
            Destroy(button_GPG.gameObject);
        }
    }

    void OnDestroy()
    {
        // Cleared so that code reading instance after the menu is gone gets null rather than a
        // destroyed object.
        instance = null;
    }

    public void ToggleGooglePlay()
    {
        AudioSource.PlayClipAtPoint(GameExtensions.instance.ClickSound, transform.position);
        if (!Social.localUser.authenticated)
        {
            // Authentication is asynchronous, and the lambda runs later with the outcome.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("GP Authenticated");
                    Social.ReportProgress("ACHIEVEMENT_ID_GOOGLE_PLAY", 100, (bool s) =>
                    {
                        // Setting "a1" before giving coins means a later success, on this path or
                        // the Facebook one, skips the 50-coin grant.
                        if (s && !PlayerPrefs.HasKey("a1"))
                        {
                            PlayerPrefs.SetInt("a1", 1);
                            StoreAsset.COINS_CURRENCY.Give(50);
                        }
                    });
                }
                else
                {
                    Debug.Log("GP Not Authenticated");
                }
            });
        }
    }

    public void ToggleFacebook()
    {
        AudioSource.PlayClipAtPoint(GameExtensions.instance.ClickSound, transform.position);
        if (!FB.IsLoggedIn)
        {
            // FBAuthCallback is passed in, so the login outcome is handled there rather than here.
            FBHolder.instance.FBLogin(FBAuthCallback);
        }
        else
        {
            FB.Logout();
            Debug.Log("FB Logged Out.");
        }
    }

    public void FBAuthCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log("FB Login worked!");
            Social.ReportProgress("ACHIEVEMENT_ID_FACEBOOK", 100, (bool success) =>
            {
                if (success && !PlayerPrefs.HasKey("a1"))
                {
                    PlayerPrefs.SetInt("a1", 1);
                    StoreAsset.COINS_CURRENCY.Give(50);
                }
            });
            AudioSource.PlayClipAtPoint(GetComponent<AudioSource>().clip, Vector3.zero);
        }
        else
        {
            Debug.Log("FB Login failed.");
        }
        // Whatever the login outcome, the spawned main-menu clone is moved back to the anchored
        // origin.
        GameObject.Find("main_menu(Clone)").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void FacebookButton()
    {
        // Only opens the connect window; ToggleFacebook is what logs in or out directly.
        GameStartManager.instance.windowFBConnectPrefab.Spawn();
    }
}
