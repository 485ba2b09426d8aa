/*
 * Covers the end of a run. Dying opens a revive window: closing it, a skipped ad or no ad ready
 * lead to the game-over screen with coins, best score and distance, and a finished ad revives the
 * ship once. Pausing, exiting from the pause and the ad shown on every fifth game over are covered
 * too. Each test starts through Play.Run and switches off the asteroid spawner, so only the test's
 * own steps can hit the ship. Coin balances and the log of shown ads are read back through
 * StoreAsset and Advertisement.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameOverTests : GameTests
{
    static void CatchACoin()
    {
        // Drops one coin onto the ship and waits half a second for it to be collected, which
        // leaves the run one coin.
        Play.DropOnShip(CoinSpawner.Instance.coinPrefab, 2f);
        Session.Seconds(0.5f);
    }

    /// <summary>Dies and waits for the revive window to slide in.</summary>
    static void Die()
    {
        // Two seconds after the crash the revive window has slid in, and callers rely on this
        // before they tap its buttons.
        Play.Crash();
        Session.Seconds(2);
    }

    [Fact]
    public void ARunEndsWithItsDistanceOnTheStatsItsCoinsAddedAndTheBestScoreKept()
    {
        Play.Run(seconds: 3, declineSignIn: true);
        AsteroidSpawner.instance.enabled = false;
        CatchACoin();
        Die();
        // The distance is the score cut to a whole number; on a first run the stored score must
        // already equal the best score.
        int distance = (int)GameMechanics.instance.game_PlayerScore, score = PlayerPrefs.GetInt("score");
        Assert.Equal(score, PlayerPrefs.GetInt("bestscore"));
        Assert.True(Play.Shows("Watch a video to fly on?"));
        Session.Tap("btn_Close");
        Session.Seconds(4);
        // After closing, the one coin caught in the run is in the balance and on the screen.
        Assert.Equal(1, StoreAsset.COINS_CURRENCY.GetBalance());
        Assert.True(Play.Shows("Coins: 1"));
        Assert.True(Play.Shows("Best: " + score));
        Assert.True(Play.Shows("Distance: " + distance));
        Assert.Empty(Object.FindObjectsOfType<Asteroid>());
    }

    [Fact]
    public void PauseStopsTimeAndResumeGivesBackTheSpeedItHad()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        Play.DropOnShip(Play.Bonus(BonusItem.bonusItemType.speedBoost));
        Session.Seconds(1.6f);
        // The speed boost doubles the time scale, and Resume must give back 2, not 1.
        Assert.Equal(2f, Time.timeScale);
        // A score of 40000 shows as distance 400 on the pause screen, so the shown distance is the
        // score divided by 100.
        GameMechanics.instance.game_PlayerScore = 40000;
        Session.Seconds(0.1f);
        Session.Tap("btn_pause");
        Session.Seconds(0.5f);
        Assert.Equal(0f, Time.timeScale);
        // Text in brackets is a button name, so this checks that the pause button is hidden while
        // paused.
        Assert.False(Play.Shows("[btn_pause]"));
        Assert.True(Play.Shows("Distance: 400"));
        Assert.False(PlayerController.instance.audioLoopEngine.isPlaying);
        Session.Tap("btn_Resume");
        Assert.Equal(2f, Time.timeScale);
        Assert.True(Play.Shows("[btn_pause]"));

        // Escape acts as the pause button: the first press pauses, the second resumes at double
        // speed and removes the pause window.
        Session.Escape();
        Session.Seconds(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Session.Escape();
        Assert.Equal(2f, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<UIPause>());
    }

    [Fact]
    public void ExitFromThePauseEndsTheRunWithoutItsCoins()
    {
        Play.Run(declineSignIn: true);
        AsteroidSpawner.instance.enabled = false;
        CatchACoin();
        Session.Escape();
        // Exit asks for confirmation; after it the ship is gone and the caught coin is not kept.
        Session.Tap("btn_Exit");
        Session.Tap("btn_ExitYes");
        Session.Seconds(1);
        Assert.False(PlayerController.instance);
        Assert.Equal(0, StoreAsset.COINS_CURRENCY.GetBalance());
        Assert.True(Play.Shows("[btn_Garage] GARAGE"));
    }

    [Fact]
    public void AFinishedAdRevivesTheShipOnce()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        Die();
        // With the default ad result, Revive brings the ship back alive, invulnerable, at its base
        // HP and at normal speed; the invulnerability is gone within six seconds.
        Session.Tap("btn_Revive");
        var ship = PlayerController.instance;
        Assert.True(ship.isAlive);
        Assert.True(ship.isInvlunerable);
        Assert.Equal(ship.BaseHP, ship.HP);
        Assert.Equal(1f, Time.timeScale);
        Session.Seconds(6);
        Assert.False(ship.isInvlunerable);

        Die();
        Session.Seconds(1);
        // If GameMechanics is already destroyed after the second death, the run counts as over.
        Assert.Equal(1, GameMechanics.instance ? GameMechanics.instance.game_isGameover : 1);
        // The revive offer is not made a second time in the same run.
        Assert.False(Play.Shows("Watch a video to fly on?"));
    }

    [Fact]
    public void ASkippedAdEndsTheRun_AsDoesReviveWithNoAdReady()
    {
        // Runs the same flow once with an ad ready and once with none; both must end the run
        // without any exception.
        foreach (bool ready in new[] { true, false })
        {
            Play.Run();
            AsteroidSpawner.instance.enabled = false;
            Die();
            Advertisement.nextResult = ShowResult.Skipped;
            Advertisement.ready = ready;
            Session.Tap("btn_Revive");
            Session.Seconds(3);
            Assert.False(PlayerController.instance);
            Assert.True(Play.Shows("[btn_Garage] GARAGE"));
            Assert.False(Play.Shows("Watch a video to fly on?"));
            Assert.Equal("gameover_music", MusicController.instance.GetComponent<AudioSource>().clip.name);
            Play.NothingThrew();
        }
    }

    [Fact]
    public void NoThanksEndsTheRunWithTheGameOverMusic_TheScoreBandsAchievementPaysItsCoinsOnce()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        for (int run = 1; run <= 2; run++)
        {
            // Each loop sets the score to 350 before dying, which fills the score achievement to
            // 100.
            GameMechanics.instance.game_PlayerScore = 350;
            int coins = StoreAsset.COINS_CURRENCY.GetBalance();
            Die();
            Session.Tap("btn_Close");
            Session.Seconds(4);
            var music = MusicController.instance.GetComponent<AudioSource>();
            Assert.True(music.isPlaying && music.clip.name == "gameover_music");
            Assert.Equal(100.0, Social.achievements["YOUR_ACHIEVEMENT_ID_1"]);
            // Five more coins are expected on the first run only; they are taken out so that what
            // is left is the achievement's 15 coins, which the second run must not pay again.
            int firstDeath = run == 1 ? 5 : 0;
            Assert.Equal(run == 1 ? 15 : 0, StoreAsset.COINS_CURRENCY.GetBalance() - coins - firstDeath);
            Session.Tap("btn_Garage");
            Session.Seconds(1);
            Session.Tap("btn_Start");
            Session.Seconds(1.5f);
            // A new run started from the garage turns the spawner back on, so it is switched off
            // again.
            AsteroidSpawner.instance.enabled = false;
        }
    }

    [Fact]
    public void EveryFifthGameOverShowsAnAd_UnlessNoAdsIsOwned()
    {
        Play.Run();
        // Four game overs show no ad and the fifth shows one; once NO_ADS is owned, five more game
        // overs add none.
        for (int run = 1; run <= 4; run++) Play.ExitARun();
        Assert.Empty(Advertisement.shown);
        Play.ExitARun();
        Assert.Single(Advertisement.shown);

        StoreAsset.NO_ADS_LTVG.Give(1);
        for (int run = 1; run <= 5; run++) Play.ExitARun();
        Assert.Single(Advertisement.shown);
    }
}
