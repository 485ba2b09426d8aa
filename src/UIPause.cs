/*
 * Pause menu. Start sets the shared paused flag and matches the sound and music toggles to
 * OptionsController's stored settings. It then shows distance, coins and best score; coins are the
 * stored balance plus the current run's points. It also moves the player GUI off-screen and pauses
 * the engine audio. OnDestroy clears the flag and resumes that audio. Update bobs the header and
 * menu buttons using unscaled time, which the time scale does not affect.
 */
using GameAnalyticsSDK;
using Soomla.Store;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPause : MonoBehaviour
{
    public GameObject UIConfirmExitPrefab;

    #region UI objects
    [SerializeField, Header("UI Objects")] Text UIScore;
    [SerializeField]                       Text UIBestScore;
    [SerializeField]                       Text UICoins;
    [SerializeField]                       ToggleButton UIToggleSounds;
    [SerializeField]                       ToggleButton UIToggleMusic;
    #endregion

    void Start()
    {
        // Stays set for this window's lifetime and is cleared in OnDestroy.
        GameMechanics.instance.paused = true;

        //toggling sounds icon
        if (OptionsController.soundActive)
        {
            UIToggleSounds.isOn = true;
        }
        else { UIToggleSounds.isOn = false; }
        
        //toggling music icon
        if (OptionsController.musicActive)
        {
            UIToggleMusic.isOn = true;
        }
        else { UIToggleMusic.isOn = false; }

        //show user score
        UIScore.text = "Distance: " + Convert.ToInt32(GameMechanics.instance.GUI_PlayerScore.text);

        //show user coins
        UICoins.text = (StoreAsset.COINS_CURRENCY.GetBalance() + GameMechanics.instance.game_PlayerPoints).ToString();

        //show an user's best score
        UIBestScore.text = "Best: " + PlayerPrefs.GetInt("bestscore");

        // Setting each anchored position to (Screen.width, Screen.height) pushes these items
        // off-screen; OnDestroy does not move them back.
        foreach (var go in GameObject.FindGameObjectsWithTag("playerGUI")) //hides player's gui items (for a proper anim)
        {
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width, Screen.height);
        }

        //stops a player's engine sounds
        if (PlayerController.instance)
        {
            // The start-engine source is null-checked but the loop source is not, so
            // audioLoopEngine must be assigned whenever a player exists.
            if (PlayerController.instance.audioStartEngine && PlayerController.instance.audioStartEngine.isPlaying)
                PlayerController.instance.audioStartEngine.Pause();
            if (PlayerController.instance.audioLoopEngine.isPlaying)
                PlayerController.instance.audioLoopEngine.Pause();
        }
    }

    void Update()
    {
        //a simple oscillating by SIN and COS values
        GameObject head = GameObject.FindGameObjectWithTag("gui_menuHeadImage");
        // The offset is added to the current position every frame, so the step swings between -0.3
        // and +0.3 units and the head bobs back and forth.
        head.transform.position = new Vector3(head.transform.position.x, head.transform.position.y + Mathf.Sin(Time.unscaledTime * 3) * 0.3f, head.transform.position.z);

        // Indices 0 and 1 are read without checks, so at least two objects tagged menu_button must
        // exist; a third moves only when exactly three are found. The order of the found objects
        // isn't guaranteed, so which button gets which wave can vary.
        GameObject[] menu_buttons = GameObject.FindGameObjectsWithTag("menu_button");
        menu_buttons[0].transform.position = new Vector3(menu_buttons[0].transform.position.x, menu_buttons[0].transform.position.y + Mathf.Cos(Time.unscaledTime * 2.3f) * 0.1f, menu_buttons[0].transform.position.z);
        menu_buttons[1].transform.position = new Vector3(menu_buttons[1].transform.position.x, menu_buttons[1].transform.position.y + Mathf.Sin(Time.unscaledTime * 2.3f) * 0.22f, menu_buttons[1].transform.position.z);
        if (menu_buttons.Length == 3)
            menu_buttons[2].transform.position = new Vector3(menu_buttons[2].transform.position.x, menu_buttons[2].transform.position.y + Mathf.Cos(Time.unscaledTime * 2.3f) * -0.22f, menu_buttons[2].transform.position.z);
    }

    //opens a UI window
    public void UIOpen(GameObject window)
    {
        GameExtensions.instance.ClickSound.Play();
        window.Spawn();
    }

    void OnDestroy()
    {
        // Mirrors Start by clearing paused and resuming only the sources that aren't already
        // playing.
        GameMechanics.instance.paused = false;
        if (PlayerController.instance) //starts a player's engine sounds
        {
            if (PlayerController.instance.audioStartEngine && !PlayerController.instance.audioStartEngine.isPlaying)
                PlayerController.instance.audioStartEngine.UnPause();
            if (!PlayerController.instance.audioLoopEngine.isPlaying)
                PlayerController.instance.audioLoopEngine.UnPause();
        }
    }

    //toggles sounds on/off
    public void ToggleSounds()
    {
        // Assigning through the property also saves the value and applies it, through volume for
        // sound or the music event.
        OptionsController.soundActive = OptionsController.soundActive ? false : true;
    }

    //toggles music on/off
    public void ToggleMusic()
    {
        OptionsController.musicActive = OptionsController.musicActive ? false : true;
    }

    public void ShowConfirmExitWindow()
    {
        GameExtensions.instance.ClickSound.Play();
        UIConfirmExitPrefab.Spawn();
    }
}
