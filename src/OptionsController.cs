/*
 * Options window whose settings live in PlayerPrefs as 1 or 0, read as on when the key is missing.
 * Awake copies the stored sound, music and vibration values into their toggle buttons and disables
 * the button of the current control type. It also restores the sensitivity slider if a value was
 * saved. Setting soundActive also sets the global AudioListener volume. Setting musicActive raises
 * the static OnMusicStateChanged event so listening scripts can react. The Back button or Escape
 * respawns the main menu and destroys this window.
 */
using Soomla;
using System;
using UnityEngine;
using UnityEngine.UI;

public class OptionsController : MonoBehaviour
{
    /* OPTIONS WINDOW */
    [Serializable]
    class UIFields
    {
        [Header("UI Toggles")]
        public Button ToggleSound;
        public Button ToggleMusic;
        public Button ToggleVibration;

        [Header("UI Buttons")]
        public Button ButtonControlTap;
        public Button ButtonControlDrag;
        public Button ButtonControlRotate;

        [Header("Slider")]
        public Slider SliderSensitivity; //sensitivity slider --------
    }
    /// <summary>
    /// Inspector-assigned references that InitializeUIFields dereferences directly during Awake.
    /// </summary>
    [SerializeField] UIFields _UIFields;

    /* Delegate for MusicState Change */
    public delegate void MusicStateHandler(bool isActive);
    /// <summary>
    /// Static, so subscribers stay attached across window instances; it is raised only from the
    /// musicActive setter, with the new value.
    /// </summary>
    public static event MusicStateHandler OnMusicStateChanged;

    /* Sound Effects Toggle */
    public static bool soundActive
    {
        // Any stored value other than 0 reads as true, and a missing key defaults to 1, so sound
        // starts on; for example, a stored 5 reads as on.
        get { return PlayerPrefs.GetInt("soundActive", 1) == 0 ? false : true; }
        set
        {
            PlayerPrefs.SetInt("soundActive", value ? 1 : 0);
            // The volume is global, so 0 silences everything heard through the listener, not just
            // this window.
            AudioListener.volume = value ? 1 : 0; //The AudioListener will stop playing sounds.
        }
    }
    /* Music Toggle */
    public static bool musicActive
    {
        get { return PlayerPrefs.GetInt("musicActive", 1) == 0 ? false : true; }
        set
        {
            PlayerPrefs.SetInt("musicActive", value ? 1 : 0);
            // The null check avoids invoking the event when no script has subscribed.
            if (OnMusicStateChanged != null)
                OnMusicStateChanged(value);
        }
    }
    /* Vibration Toggle */
    bool vibrationActive
    {
        get { return PlayerPrefs.GetInt("vibroActive", 1) == 0 ? false : true; }
        set
        {
            PlayerPrefs.SetInt("vibroActive", value ? 1 : 0);
            // Vibrates on every assignment, including when vibration is being switched off.
            Vibration.Vibrate(150);
        }
    }

    void Awake()
    {
        InitializeUIFields();
    }

    void Update()
    {
        //Pressing 'ESC' 
        if (Input.GetKeyDown(KeyCode.Escape))
            BackButtonClick();
    }

    /// <summary>
    /// The slider keeps its inspector value unless "sensValue" was saved before.
    /// </summary>
    void InitializeUIFields()
    {
        //sets the current statuses for sound, music and vibration toggles
        _UIFields.ToggleSound.GetComponent<ToggleButton>().isOn = soundActive;
        _UIFields.ToggleMusic.GetComponent<ToggleButton>().isOn = musicActive;
        _UIFields.ToggleVibration.GetComponent<ToggleButton>().isOn = vibrationActive;
        // ------------------------------------------

        //sets the current status for a control type
        if (GameExtensions.instance.controlType == GameExtensions.ControlTypes.tap)
            _UIFields.ButtonControlTap.interactable = false;
        else if (GameExtensions.instance.controlType == GameExtensions.ControlTypes.drag)
            _UIFields.ButtonControlDrag.interactable = false;
        else if (GameExtensions.instance.controlType == GameExtensions.ControlTypes.rotate)
            _UIFields.ButtonControlRotate.interactable = false;
        // ------------------------------------------

        if (PlayerPrefs.HasKey("sensValue")) _UIFields.SliderSensitivity.value = PlayerPrefs.GetFloat("sensValue");
    }

    //Turning 'SOUND' On/Off
    public void toggleSound()
    {
        soundActive = !soundActive;
        // The stored setting is flipped before the button is toggled, which keeps the two in step.
        _UIFields.ToggleSound.GetComponent<ToggleButton>().Toggle(false);
    }

    //Turning 'MUSIC' On/Off
    public void toggleMusic()
    {
        musicActive = !musicActive;
        _UIFields.ToggleMusic.GetComponent<ToggleButton>().Toggle(false);
    }

    //Turning 'VIBRATION' On/Off
    public void toggleVibration()
    {
        vibrationActive = !vibrationActive;
        _UIFields.ToggleVibration.GetComponent<ToggleButton>().Toggle(false);
    }

    ///////////////////// BUTTONS //////////////////////

    //Setting 'TAP' control type
    public void SetControlTap()
    {
        GameExtensions.instance.ClickSound.Play();
        // Button interactability is set only in Awake, so these setters change just the shared
        // control type.
        GameExtensions.instance.controlType = GameExtensions.ControlTypes.tap;
    }
    //Setting 'ROTATION' control type
    public void SetControlRotate()
    {
        GameExtensions.instance.ClickSound.Play();
        GameExtensions.instance.controlType = GameExtensions.ControlTypes.rotate;
    }
    //Setting 'DRAGGING' control type
    public void SetControlDrag()
    {
        GameExtensions.instance.ClickSound.Play();
        GameExtensions.instance.controlType = GameExtensions.ControlTypes.drag;
    }

    public void setSensitivity(UnityEngine.Object value)
    {
        GameExtensions.instance.ClickSound.Play();
        // Reads the slider directly and stores the value under "sensValue", which
        // InitializeUIFields restores next time.
        PlayerPrefs.SetFloat("sensValue", _UIFields.SliderSensitivity.value);
    }

    //Replay start animation
    public void ShowComics()
    {
        GameExtensions.instance.ClickSound.Play();
        PlayerPrefs.DeleteKey("IntroComics");
        GameStartManager.instance.IntroStoryPrefab.Spawn();
    }

    //Pressing 'BACK' button
    public void BackButtonClick()
    {
        //spawn Main menu and destroy the current window
        GameExtensions.instance.ClickSound.Play();
        // The menu is spawned first; Destroy takes effect after this frame's update, so the rest
        // of the method still runs.
        GameStartManager.instance.mainMenu.Spawn();
        Destroy(gameObject);
    }
}
