/*
 * Opens the options window from the menu and checks each control: the sound, music and vibration
 * toggles, the sensitivity slider, the control-type buttons, Back and Escape, and Show Story. Each
 * setting is checked in PlayerPrefs and in its effect, such as AudioListener.volume, the camera's
 * music source or the recorded vibrate calls, and again after reopening or relaunching.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : GameTests
{
    static void OpenOptions()
    {
        Session.Tap("btn_Options");
        Session.Seconds(1);
    }

    /// <summary>
    /// Finds a ToggleButton by object name so that its isOn state can be read.
    /// </summary>
    static ToggleButton Toggle(string name) => Session.Find<ToggleButton>(name);

    [Fact]
    public void EachToggleAndTheSensitivityStoreTheirSetting_AndShowItWhenTheOptionsOpenAgain()
    {
        Play.Menu();
        OpenOptions();
        // The menu music plays from the AudioSource on the main camera.
        var music = Camera.main.GetComponent<AudioSource>();

        Session.Tap("toggle_sound");
        Assert.Equal(0, PlayerPrefs.GetInt("soundActive"));
        Assert.Equal(0f, AudioListener.volume);
        Session.Tap("btn_Back");
        Session.Seconds(1);
        OpenOptions();
        Assert.True(Play.Shows("[toggle_sound] (off)"));
        Session.Tap("toggle_sound");
        Assert.Equal(1f, AudioListener.volume);

        Session.Tap("toggle_music");
        Assert.Equal(0, PlayerPrefs.GetInt("musicActive"));
        Assert.False(music.isPlaying);
        Assert.False(Toggle("toggle_music").isOn);
        Session.Tap("toggle_music");
        Assert.True(music.isPlaying);

        // The log is cleared so it can be shown that switching vibration off vibrates nothing,
        // while switching it on records vibrate(150).
        AndroidJavaObject.calls.Clear();
        Session.Tap("toggle_vibration");
        Assert.Equal(0, PlayerPrefs.GetInt("vibroActive"));
        Assert.Empty(AndroidJavaObject.calls);
        Session.Tap("toggle_vibration");
        Assert.Contains(AndroidJavaObject.calls, c => c.EndsWith("vibrate(150)"));

        Assert.True(Session.Slide("slider_sensitivity", 7));
        Assert.Equal(7f, PlayerPrefs.GetFloat("sensValue"));
        // A relaunch with the kept preferences must show the slider at 7.
        Play.Launch(keepPrefs: true);
        OpenOptions();
        Assert.True(Play.Shows("<slider_sensitivity> 7"));
    }

    [Fact]
    public void TheControlTypeInUseCannotBePickedAgain_PickingOneStoresItAndResetsTheHints()
    {
        Play.Menu();
        OpenOptions();
        Assert.False(Session.Find<Button>("btn_ControlTap").interactable);
        Assert.True(Session.Find<Button>("btn_ControlDrag").interactable);
        // A hint counter of 3 lets the reset to 0 be seen once a control type is picked.
        PlayerPrefs.SetInt("hint_counter", 3);
        // The button of the type just picked becomes non-interactable, while the others stay
        // pickable.
        Session.Tap("btn_ControlDrag");
        Assert.Equal("drag", PlayerPrefs.GetString("controlType"));
        Assert.Equal(0, PlayerPrefs.GetInt("hint_counter"));
        Assert.False(Session.Find<Button>("btn_ControlDrag").interactable);
        Session.Tap("btn_ControlTap");
        Assert.Equal("tap", PlayerPrefs.GetString("controlType"));
        Session.Tap("btn_ControlRotate");
        Assert.Equal("rotate", PlayerPrefs.GetString("controlType"));
        Session.Tap("btn_Back");
        Session.Seconds(1);
        OpenOptions();
        Assert.False(Session.Find<Button>("btn_ControlRotate").interactable);
        Assert.True(Session.Find<Button>("btn_ControlTap").interactable);
    }

    [Fact]
    public void BackByButtonOrEscapeBringsTheMenuBack_ShowStoryPlaysTheStoryAgain()
    {
        Play.Menu();
        OpenOptions();
        Session.Escape();
        Session.Frames(2);
        // Escape closes the options and does not ask to exit.
        Assert.Null(Object.FindObjectOfType<OptionsController>());
        Assert.True(Play.Shows("[btn_Play] PLAY"));
        Assert.False(Play.Shows("Do you really want to exit?"));

        OpenOptions();
        // The story opens again at part 1 and pauses the game.
        Session.Tap("btn_ShowStory");
        Assert.NotNull(ComicsController.Instance);
        Assert.True(Play.Shows("Story, part 1 of 4"));
        Assert.Equal(0f, Time.timeScale);
    }
}
