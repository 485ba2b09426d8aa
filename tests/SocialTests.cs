/*
 * Drives Google Play sign-in, Facebook connect, invites, score posting and sharing through the
 * menu and garage buttons. Before tapping, the tests set Engine switches: declineNextSignIn
 * through Play.Launch, and reachability. They also set FB fields: pickedFriends, scores and
 * friends. Many tests relaunch with the kept prefs, so a reward paid once stays recorded across
 * launches. Coins are read as the coin currency's balance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : GameTests
{
    static int Coins => StoreAsset.COINS_CURRENCY.GetBalance();

    /// <summary>What the services' own views print while the user does this.</summary>
    static string Printed(System.Action act)
    {
        // Everything the services' views write during act collects in this writer.
        var output = new System.IO.StringWriter();
        Engine.Out = output;
        act();
        return output.ToString();
    }

    static void ConnectFacebook()
    {
        Session.Tap("btn_Facebook");
        Session.Seconds(1);
        Session.Tap("btn_Connect");
        Session.Seconds(1);
    }

    static void FreeCoins(params string[] friends)
    {
        // The friends are set before Buy, because the free pack's Buy is what invites them.
        // Category 3 opens on the free pack, as StoreTests checks.
        FB.pickedFriends = friends;
        Session.Tap("category(Clone)#3");
        Session.Tap("btn_Buy");
        Session.Seconds(1);
    }

    [Fact]
    public void SigningInToGooglePlayFromTheMenuPaysFiftyCoinsOnce()
    {
        Play.Launch();
        // The declined sign-in leaves the user signed out, so the menu shows the Google Play
        // button.
        Play.Launch(keepPrefs: true, declineSignIn: true);
        Assert.False(Social.localUser.authenticated);
        Session.Tap("socialButtonGP");
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(50, Coins);

        // A launch without the decline signs in on its own, so the button is gone. After a
        // declined launch, tapping pays nothing more, because the reward survives in the kept
        // prefs.
        Play.Launch(keepPrefs: true);
        Assert.Null(Session.Find<UnityEngine.UI.Button>("socialButtonGP"));
        Play.Launch(keepPrefs: true, declineSignIn: true);
        Session.Tap("socialButtonGP");
        Assert.Equal(50, Coins);
    }

    [Fact]
    public void SignedOutOfGooglePlayFacebookPaysNothing_TheFacebookAndGooglePlayRewardsShareOneKey()
    {
        Play.Launch();
        Play.Launch(keepPrefs: true, declineSignIn: true);
        // Without Google Play, connecting Facebook pays no coins and reports no achievement.
        ConnectFacebook();
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(0, Coins);
        Assert.Empty(Social.achievements);
        Session.Tap("btn_Close");
        Session.Seconds(1);
        Session.Tap("socialButtonGP");
        Assert.Equal(50, Coins);
        // While logged in, the connect window disconnects, so this call logs Facebook out. The
        // next call logs back in and reports the achievement, but pays nothing, since the shared
        // reward key is already used.
        ConnectFacebook();
        Assert.False(FB.IsLoggedIn);
        ConnectFacebook();
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(100.0, Social.achievements["ACHIEVEMENT_ID_FACEBOOK"]);
        Assert.Equal(50, Coins);
    }

    [Fact]
    public void ConnectingFacebookPaysFifty_OnlyFriendsInvitedForTheFirstTimePay_ACancelledInviteNothing_OfflineTheFreeCoinsDoNothing()
    {
        Play.Menu();
        // Menu signs in to Google Play on the second launch, so connecting Facebook here pays the
        // 50.
        ConnectFacebook();
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(50, Coins);
        Assert.Equal(Vector2.zero, (Vector2)((RectTransform)MainMenu.instance.transform).anchoredPosition);
        Session.Tap("btn_Close");
        Session.Seconds(1);
        Session.Tap("btn_Invite");
        Session.Seconds(1);
        Assert.Equal(50, Coins);
        Session.Tap("btn_Play");
        Session.Seconds(1);
        int invited = 0;
        StoreController.GarageEventsHandler count = amount => invited += amount;
        StoreController.OnFriendInvited += count;
        // "201" is invited twice. Across both calls the handler's amounts add up to 2 and the
        // balance rises by 50, so the repeat counts nothing.
        FreeCoins("201");
        FreeCoins("201", "203");
        StoreController.OnFriendInvited -= count;
        Assert.Equal(100, Coins);
        Assert.Equal(2, invited);

        // Offline, inviting a new friend pays nothing, and the picked friends are left in place.
        Engine.reachability = NetworkReachability.NotReachable;
        FreeCoins("204");
        Assert.Equal(100, Coins);
        Assert.NotNull(FB.pickedFriends);
    }

    [Fact]
    public void TheConnectWindowReadsDisconnectWhenLoggedIn_AndLogsOut()
    {
        Play.Menu();
        // The menu's social button logs in to Facebook directly.
        Session.Tap("socialButton");
        Session.Seconds(1);
        Assert.True(FB.IsLoggedIn);
        Session.Tap("btn_Facebook");
        Session.Seconds(1);
        Assert.True(Play.Shows("[btn_Connect] Disconnect"));
        Session.Tap("btn_Connect");
        Session.Seconds(1);
        Assert.False(FB.IsLoggedIn);
        Assert.Null(Object.FindObjectOfType<UIFacebookConnect>());
    }

    [Fact]
    public void ConnectingFromTheGaragePostsAHigherLocalScore_AndTheStatsShowTheFacebookBest()
    {
        Play.Garage();
        // The local score of 400 is above both the prefs value of 50 and the Facebook score of
        // 100. Free coins tapped while logged out open the connect window.
        GameExtensions.SetPlayerScore(400);
        PlayerPrefs.SetInt("score", 50);
        FB.scores["100001"] = 100;
        FreeCoins();
        Session.Tap("btn_Connect");
        Session.Seconds(1);
        Assert.Null(Object.FindObjectOfType<UIFacebookConnect>());
        Assert.Equal(400, FB.scores["100001"]);

        Play.Launch(keepPrefs: true);
        // After the relaunch, the Facebook best of 900 is above the local score, and the stats
        // show that value.
        FB.scores["100001"] = 900;
        Session.Tap("socialButton");
        Session.Seconds(1);
        Session.Tap("btn_Play");
        Session.Seconds(1);
        Session.Tap("btn_Stats");
        Session.Seconds(1);
        Assert.True(Play.Shows("best: Best: 900"));
    }

    [Fact]
    public void FriendsShipsFlyByOnceTheScoreIsWithinFiftyOfTheirs()
    {
        Play.Menu();
        // Worked: the player's own Facebook score is 120. At 260, Alice's 300 is 40 away, within
        // fifty, so her ship shows, and 120 has been passed, so the high-score ship shows too.
        // Bob's 40 and Carol's 40000 are far off.
        FB.AddFriend("301", "Alice", 300);
        FB.AddFriend("302", "Bob", 40);
        FB.AddFriend("303", "Carol", 40000);
        FB.scores["100001"] = 120;
        Session.Tap("socialButton");
        Session.Seconds(1);
        Play.StartRun();
        Session.Seconds(1);
        Assert.False(Play.Shows("Alice"));
        Assert.False(Play.Shows("High score!"));
        GameMechanics.instance.game_PlayerScore = 260;
        Session.Seconds(0.5f);
        Assert.True(Play.Shows("Alice | 300"));
        Assert.NotNull(Object.FindObjectsOfType<FriendShip>().Single(f => f.Username == "Alice").Avatar);
        Assert.True(Play.Shows("High score! | 120"));
        Assert.False(Play.Shows("Bob"));
        Assert.False(Play.Shows("Carol"));
    }

    [Fact]
    public void SharingLogsInFirstAndPostsTheRecord()
    {
        Play.Menu();
        GameExtensions.SetPlayerScore(400);
        string printed = Printed(() =>
        {
            Session.Tap("btn_Share");
            Session.Seconds(1);
        });
        Assert.True(FB.IsLoggedIn);
        Assert.StartsWith(" My record is 400", FB.posts.Single());
        Assert.Contains("/" + FB.AppId + "/picture", printed);
    }

    [Fact]
    public void TheLeaderboardsButtonShowsTheScoresPostedToTheGamesBoard()
    {
        Play.Menu();
        GameExtensions.SetPlayerScore(400);
        // A score on another board is not shown, so the game's board lists only the 400.
        Social.ReportScore(900, "ANOTHER_BOARD", null);
        Assert.Contains("best 400 of 1 scores", Printed(() => Session.Tap("btn_Leaderboards")));
    }

    [Fact]
    public void OfflineNeitherSignInNorTheMenuInviteSucceeds()
    {
        Play.Launch();
        Play.Launch(keepPrefs: true, declineSignIn: true);
        // Set after the launches, so only the taps below run offline.
        Engine.reachability = NetworkReachability.NotReachable;
        Session.Tap("socialButtonGP");
        Assert.False(Social.localUser.authenticated);
        ConnectFacebook();
        Assert.False(FB.IsLoggedIn);
        FB.pickedFriends = new[] { "201" };
        Session.Tap("btn_Invite");
        Session.Seconds(1);
        Assert.Equal(0, Coins);
    }
}
