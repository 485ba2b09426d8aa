using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using UnityEngine.UI;
using Soomla.Store;
using UnityEngine.Advertisements;

/// <summary>
/// Main menu buttons. Play and Options wait for the buttons to finish fading out before they open
/// their screen.
/// </summary>
public class mainMenuButtons : MonoBehaviour
{
    public GameObject exitWindowPref;

    private bool option_isActive;
    private GameObject prefabToSpawn;
    private bool start_isActive;

    void Update()
    {
        if (isFadeOut() && prefabToSpawn != null)
        {
            // The chosen screen is created once: the prefab is cleared below.
            var objToSpawn = Instantiate(prefabToSpawn).gameObject;
            switch (prefabToSpawn.name)
            {
                case "btn_Play":
                    // The flags make each screen open only once.
                    if (!start_isActive)
                    {
                        // The spawned store object is checked for its "Garage" tag before the
                        // garage is opened.
                        var garage = GameStartManager.instance.WindowStorePrefab.Spawn();
                        if (garage.tag == "Garage")
                        {
                            garage.GetComponent<GarageController>().OpenGarage(true); //open some category in store
                        }
                        Destroy(MainMenu.instance.gameObject);
                        start_isActive = true;
                    }
                    break;
                case "options_menu":
                    if (!option_isActive)
                    {
                        // This is parented to the canvas and keeps its local layout
                        // (worldPositionStays is false).
                        objToSpawn.transform.SetParent(GameObject.FindWithTag("Canvas").transform, false);
                        option_isActive = true;
                        Destroy(MainMenu.instance.gameObject);
                    }
                    break;
            }
            prefabToSpawn = null;
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // The exit prompt appears only when there is no garage and no popup open.
            if (exitWindowPref != null && GarageController.instance == null && FindObjectsOfType<PopupWindow>().Length == 0)
            {
                exitWindowPref.Spawn();
            }
        }
    }

    //_________________________________
    //     Main menu button logic




    //initial action for a main menu button
    public void Button_Play(GameObject gameObj)
    {
        GameExtensions.instance.ClickSound.Play();
        prefabToSpawn = gameObj;
        fadeoutAnimation();
    }

    // Homemade callbacks for main menu buttons
    // Shows all google play system interfaces
    public void Button_Leaderboards(GameObject gameObj)
    {
        GameExtensions.instance.ClickSound.Play();
        if (Social.localUser.authenticated)
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(GameExtensions.GPG_Leaderboard_ID);
    }
    //OPTIONS BUTTON
    //clicking the button calls the function(spawn)
    public void Button_Options(GameObject gameObj)
    {
        GameExtensions.instance.ClickSound.Play();
        prefabToSpawn = gameObj;
        fadeoutAnimation();
    }

    //GOOGLE ACHIEVEMENTS BUTTON
    public void Button_Achievements(GameObject gameObj)
    {
        GameExtensions.instance.ClickSound.Play();
        if (Social.localUser.authenticated)
            GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    //MISSIONS BUTTON
    public void Button_Mission()
    {
        GameExtensions.instance.ClickSound.Play();
        MissionController.Instance.MissionWindowPrefab.Spawn();
    }

    //RATE US BUTTON
    public void Button_Rate(GameObject rateDialog)
    {
        GameExtensions.instance.ClickSound.Play();
        rateDialog.Spawn();
    }

    //ADS BUTTON
    public void ShowAds()
    {
        if (Advertisement.IsReady())
            Advertisement.Show();
    }
    // ---------------




    // Fading out main menu buttons when 'Start' is pressed
    //  and going to garage
    bool isFadeOut()
    {
        int animCount = 0;
        var btns = GameObject.FindGameObjectsWithTag("menu_button");
        for (int i = 0; i < btns.Length; i++)
        {
            if (btns[i].GetComponent<Animator>().GetBool("fadeOut"))
            {
                if (btns[i].GetComponent<RectTransform>().anchoredPosition.y <= -900)
                {
                    animCount++;
                    continue;
                }
            }
        }
        return animCount == btns.Length;
    }

    //sets the animation params of a fading out
    void fadeoutAnimation()
    {
        Vibration.Vibrate(50);
        var btns = GameObject.FindGameObjectsWithTag("menu_button");
        for (int i = 0; i < btns.Length; i++)
        {
            // isFadeOut polls this flag, so the chosen screen opens once the animation is
            // complete.
            btns[i].GetComponent<Animator>().SetBool("fadeOut", true);
        }
    }
}
