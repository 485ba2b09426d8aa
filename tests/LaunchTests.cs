/*
 * Launches the game with empty preferences and checks the defaults written, the starting ship, the
 * garage and the first story page. It then launches again with the preferences kept and expects
 * the main menu, with no garage and no story.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTests
{
    [Fact]
    public void FirstLaunchOpensTheGarageAndTheStory_NextLaunchTheMenu()
    {
        Play.Launch();
        Assert.Equal(1, Session.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("soundActive"));
        Assert.Equal(1, PlayerPrefs.GetInt("musicActive"));
        Assert.Equal(1, PlayerPrefs.GetInt("vibroActive"));
        Assert.Equal("tap", PlayerPrefs.GetString("controlType"));
        Assert.Equal(4f, PlayerPrefs.GetFloat("sensitivityValue"));
        Assert.Equal(1, StoreAsset.SHIP1_GOOD.GetBalance());
        Assert.Equal(1, PlayerPrefs.GetInt("shipType"));
        Assert.NotNull(GarageController.instance);
        Assert.Null(MainMenu.instance);
        Assert.True(Play.Shows("Story, part 1 of 4"));
        Assert.True(Play.Shows("[btn_Start] START"));

        // keepPrefs leaves the saved settings in place, so this counts as a second launch.
        Play.Launch(keepPrefs: true);
        Assert.True(Play.Shows("[btn_Play] PLAY"));
        Assert.Null(GarageController.instance);
        Assert.Null(ComicsController.Instance);
    }
}
