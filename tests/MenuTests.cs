/*
 * Covers the main menu: Play opening the garage, the story on the first launch, what Escape does
 * in each window, the Facebook window on the sixth launch, the rate dialog and the ads button.
 * Effects outside the game are read back from logs such as AndroidJavaObject.calls for vibration,
 * Application.openedUrls and Advertisement.shown.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTests
{
    [Fact]
    public void PlayFadesTheMenuOutAndOpensTheGarage()
    {
        Play.Menu();
        Assert.True(Session.Tap("btn_Play"));
        Session.Seconds(1);
        Assert.Null(MainMenu.instance);
        Assert.NotNull(GarageController.instance);
        Assert.True(Play.Shows("[btn_Start] START"));
        // The tap also vibrates, recorded as a call ending in vibrate(50).
        Assert.Contains(AndroidJavaObject.calls, c => c.EndsWith("vibrate(50)"));
    }

    [Fact]
    public void TheStoryMovesOnEveryFiveRealSecondsAndByHand_ThenClosesWithTheMenuBack()
    {
        Play.Launch();
        // The story pauses the game, so its five-second pages are timed on real time.
        Assert.Equal(0f, Time.timeScale);
        Session.Seconds(5);
        Assert.True(Play.Shows("Story, part 2 of 4"));
        // Once a page is turned by hand, six seconds do not move it past part 3; two more taps
        // reach the end and close the story, and two frames let it be destroyed and the time scale
        // come back to 1.
        Session.Tap("btn_Comics");
        Session.Seconds(6);
        Assert.True(Play.Shows("Story, part 3 of 4"));
        Assert.False(Play.Shows("Story, part 4 of 4"));
        Session.Tap("btn_Comics");
        Session.Tap("btn_Comics");
        Session.Frames(2);
        Assert.Null(ComicsController.Instance);
        Assert.Equal(1f, Time.timeScale);

        // Deleting the IntroComics key makes the story show again on the next launch, this time
        // over a hidden menu that Escape brings back.
        PlayerPrefs.DeleteKey("IntroComics");
        Play.Launch(keepPrefs: true);
        Assert.False(MainMenu.instance.gameObject.activeInHierarchy);
        Session.Escape();
        Session.Frames(2);
        Assert.Null(ComicsController.Instance);
        Assert.True(MainMenu.instance.gameObject.activeInHierarchy);
        Assert.True(Play.Shows("[btn_Play] PLAY"));

        // After the story has been closed, a further launch opens no story.
        Play.Launch(keepPrefs: true);
        Assert.Null(ComicsController.Instance);
    }

    [Fact]
    public void EscapeAsksToExitOnlyWithNoGarageOrPopupOpen()
    {
        Play.Menu();
        Session.Tap("btn_Missions");
        Session.Seconds(1);
        Session.Escape();
        Session.Seconds(1);
        Assert.False(Play.Shows("Do you really want to exit?"));
        Assert.Null(Object.FindObjectOfType<UIMissionController>());

        // From the garage, Escape goes back to the menu instead of asking to exit; only Escape
        // from the bare menu asks.
        Session.Tap("btn_Play");
        Session.Seconds(1);
        Session.Escape();
        Session.Seconds(1);
        Assert.False(Play.Shows("Do you really want to exit?"));
        Assert.True(Play.Shows("[btn_Play] PLAY"));

        Session.Escape();
        Session.Seconds(1);
        Assert.True(Play.Shows("Do you really want to exit?"));
        Session.Tap("btn_ExitYes");
        Assert.True(Session.Quit);
    }

    [Fact]
    public void TheFacebookConnectWindowOpensByItselfOnTheSixthLaunchWithoutFacebook()
    {
        Play.Launch();
        Session.Escape();
        // The first launch and five more with kept preferences open no window; it appears after
        // the sixth.
        for (int launch = 1; launch <= 5; launch++)
        {
            Session.Seconds(1);
            Assert.Null(Object.FindObjectOfType<UIFacebookConnect>());
            Play.Launch(keepPrefs: true);
        }
        Session.Seconds(1);
        Assert.True(Play.Shows("Connect to Facebook"));
    }

    [Fact]
    public void RateUsOpensTheDialogEachTime_ItOpensTheStorePageOnYesAndOnlyClosesOnNo()
    {
        Play.Menu();
        Session.Tap("btn_Rate");
        Session.Seconds(1);
        Session.Tap("btn_RateNo");
        Session.Seconds(1);
        Assert.Null(Object.FindObjectOfType<UIRateDialog>());
        Assert.Empty(Application.openedUrls);

        Session.Tap("btn_Rate");
        Session.Seconds(1);
        Session.Tap("btn_RateYes");
        Session.Seconds(1);
        Assert.Null(Object.FindObjectOfType<UIRateDialog>());
        // Yes opens the store page built from the application identifier, exactly once.
        Assert.Equal("market://details?id=" + Application.identifier, Application.openedUrls.Single());
    }

    [Fact]
    public void TheAdsButtonShowsAnAd()
    {
        Play.Menu();
        Session.Tap("btn_Ads");
        Assert.Single(UnityEngine.Advertisements.Advertisement.shown);
    }
}
