/*
 * Covers daily missions. Play.Mission saves a mission id with a count and a progress, and the
 * runs, launches and clock driven through Session then move the counts kept in PlayerPrefs. The
 * tests read the active mission back from MissionController.Instance and check its progress and
 * completion, the reward window and its coins, expiry after 24 hours, replacement of an unknown
 * id, and which run events count for which mission. Keys such as MissionDataInt, MissionDataFloat,
 * MissionProgress, ActiveMission and ActiveMissionTimer are written directly to set up a state and
 * read to check one.
 */
using System;
using UnityEngine;
using Xunit;
using Type = BonusItem.bonusItemType;

public class MissionTests : GameTests
{
    /// <summary>
    /// Read again on each use, because a relaunch or Play.Mission can give the controller a new
    /// active mission.
    /// </summary>
    static Mission Active => MissionController.Instance.ActiveMission;
    static string ActiveId => Active.GetFieldData(Mission.MissionDataFields.id).ToString();

    [Fact]
    public void TheLastCoinOfACoinMissionCompletesItWithTheRewardWindowAndItsCoins()
    {
        // A count of 199 at 99 percent means one more coin completes it, taking progress to 100.
        Play.Mission("6", count: 199, progress: 99);
        Play.StartRun();
        int coins = StoreAsset.COINS_CURRENCY.GetBalance();
        Play.DropOnShip(CoinSpawner.Instance.coinPrefab, 2f);
        Session.Seconds(1);
        Assert.Equal(100, Active.LoadProgress());
        Assert.True(Active.isCompleted);
        // The reward window pauses the game, and its coins are already in the balance while it is
        // open.
        Assert.Equal(0f, Time.timeScale);
        int reward = Active.Reward;
        Assert.InRange(reward, 500, 600);
        Assert.True(Play.Shows("Reward: " + reward));
        Assert.Equal(coins + reward, StoreAsset.COINS_CURRENCY.GetBalance());
        Session.Tap("btn_Close");
        Session.Seconds(1);
        // Closing the window leaves the pause screen, so Resume is needed to bring the time scale
        // back to 1.
        Session.Tap("btn_Resume");
        Session.Seconds(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, MissionController.Instance.RewardWindowDisplayedTimes());
    }

    [Fact]
    public void AMissionNewAtTheFirstLaunchPaysItsRewardOnceInThatSession()
    {
        Play.Launch();
        // Sets the coin count of the mission handed out at first launch, expected below to be id
        // 6, so that one coin completes it.
        PlayerPrefs.SetInt("MissionDataInt", 199);
        Session.Tap("btn_Start");
        Session.Seconds(1.5f);
        AsteroidSpawner.instance.enabled = false;
        int coins = StoreAsset.COINS_CURRENCY.GetBalance();
        Play.DropOnShip(CoinSpawner.Instance.coinPrefab, 2f);
        Session.Seconds(1);
        Assert.Equal("6", ActiveId);
        int reward = Active.Reward;
        Assert.True(Play.Shows("Reward: " + reward));
        Assert.Equal(coins + reward, StoreAsset.COINS_CURRENCY.GetBalance());
        // A relaunch must not pay the reward a second time.
        Play.Launch(keepPrefs: true);
        Assert.Equal(coins + reward, StoreAsset.COINS_CURRENCY.GetBalance());
    }

    [Fact]
    public void ANewMissionStartsWhenNoneIsSaved_ItComesBackOnTheNextLaunch_ItsWindowOpensAfterTwoLaunches()
    {
        Play.Launch();
        string id = PlayerPrefs.GetString("ActiveMission");
        Assert.Equal(ActiveId, id);
        Assert.True(PlayerPrefs.HasKey("ActiveMissionTimer"));
        Assert.Equal(0, Active.LoadProgress());
        Assert.Null(UnityEngine.Object.FindObjectOfType<UIMissionController>());

        // Progress of 40 saved by hand is what the next launch loads and the mission window shows
        // as 40%.
        PlayerPrefs.SetInt("MissionProgress", 40);
        Play.Launch(keepPrefs: true);
        Assert.Equal(id, ActiveId);
        Assert.Equal(40, Active.LoadProgress());
        Assert.False(Active.isCompleted);

        Session.Tap("btn_Missions");
        Session.Seconds(1);
        Assert.True(Play.Shows("header: Daily mission"));
        Assert.True(Play.Shows("progress: Progress: 40%"));
        Assert.True(Play.Shows("reward: Reward: | "));
        // The mission was just handed out, so its timer shows 23 or 24 hours left.
        Assert.Matches(@"timer: 2[34]:\d\d:\d\d", Session.Screen());

        // With no active mission saved, the next launch hands out a new one and opens its window.
        PlayerPrefs.DeleteKey("ActiveMission");
        Play.Launch(keepPrefs: true);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UIMissionController>());
    }

    [Fact]
    public void AMissionPastItsTwentyFourHoursOrWithAnUnknownIdIsReplaced()
    {
        Play.Mission("6", count: 50, progress: 25);
        // The timer holds a DateTime in ToBinary form; 25 hours in the past is over the 24-hour
        // limit, so the mission is replaced and progress starts again at 0.
        PlayerPrefs.SetString("ActiveMissionTimer", DateTime.Now.AddHours(-25).ToBinary().ToString());
        Play.Launch(keepPrefs: true);
        Assert.Equal(0, Active.LoadProgress());
        Assert.False(MissionController.Instance.isExpired());
        Assert.Equal(0, MissionController.Instance.RewardWindowDisplayedTimes());

        // Id 20 is not accepted, so another mission takes its place and is the one saved.
        Play.Mission("20", count: 3, progress: 12);
        Assert.NotEqual("20", ActiveId);
        Assert.Equal(ActiveId, PlayerPrefs.GetString("ActiveMission"));
        Assert.Equal(0, Active.LoadProgress());
    }

    [Fact]
    public void RunEventsCountForTheirMissions()
    {
        // Each check starts a fresh run on the given mission and expects the count after one
        // event; mission 3 counts the start of the run itself.
        void Check(string id, Action play, int count)
        {
            Play.Mission(id);
            Play.StartRun();
            play();
            Assert.Equal(count, PlayerPrefs.GetInt("MissionDataInt"));
        }
        Check("3", () => { }, 1);
        Check("6", () => { Play.DropOnShip(CoinSpawner.Instance.coinPrefab, 2f); Session.Seconds(1); }, 1);
        Check("9", () => { Play.DropOnShip(UnityEngine.Object.FindObjectOfType<ScrapMetalSpawner>().scrapMetal[0]); Session.Seconds(1); }, 1);
        Check("14", () => { Play.DropOnShip(AsteroidSpawner.instance.asteroidHarmless, 1f); Session.Seconds(1); }, 1);
        Check("21", () => { Play.DropOnShip(CoinSpawner.Instance.pointsRewardPrefab); Session.Seconds(1); }, 1);
        Check("22", () => { Play.DropOnShip(Play.Bonus(Type.nuclearBomb)); Session.Seconds(1); }, 1);

        // Every rocket kill counts, not only the first of a launch.
        Play.Mission("10");
        Play.StartRun();
        // Three asteroids of obstacle type 1 are placed at y 3 and x -2, 0 and 2, so one rocket
        // bonus can kill more than one.
        foreach (var x in new[] { -2f, 0f, 2f })
            GameStaticExtensions.Spawn(AsteroidSpawner.instance.obstacles[1], new Vector3(x, 3, 0), Quaternion.identity);
        Play.DropOnShip(Play.Bonus(Type.bonusRockets));
        Session.Seconds(3);
        // Kills are the asteroids that are gone; at least two must fall, and the mission count
        // must match all of them.
        int killed = 3 - UnityEngine.Object.FindObjectsOfType<Asteroid>().Length;
        Assert.True(killed >= 2);
        Assert.Equal(killed, PlayerPrefs.GetInt("MissionDataInt"));
    }

    [Fact]
    public void TheScoreAtTheEndOfARunAddsToTheDistanceMission()
    {
        Play.Mission("1");
        Play.StartRun();
        // A score of 2510 is stored as 2500 once the run has ended, which is 50 percent progress.
        GameMechanics.instance.game_PlayerScore = 2510;
        Play.Crash();
        Session.Seconds(3);
        Session.Escape();
        Session.Seconds(3);
        Assert.Equal(2500f, PlayerPrefs.GetFloat("MissionDataFloat"));
        Assert.Equal(50, PlayerPrefs.GetInt("MissionProgress"));
    }

    [Fact]
    public void TenAsteroidHitsInOneRunCompleteTheCrashMission()
    {
        Play.Mission("15");
        // Ship 2 is given and selected before the run; the mission must be complete on the tenth
        // hit and not before.
        StoreAsset.SHIP2_GOOD.Give(1);
        PlayerPrefs.SetInt("shipType", 2);
        Play.StartRun();
        for (int hit = 1; hit <= 10; hit++)
        {
            Play.DropOnShip(AsteroidSpawner.instance.obstacles[0]);
            Session.Seconds(0.5f);
            Assert.Equal(hit == 10, Active.isCompleted);
        }
    }

    [Fact]
    public void TheBossDestroyedCompletesTheEnemyMission_TheDwarfPlanetTheVisitMission()
    {
        Play.Mission("13");
        Play.StartRun();
        // Mission 13 reuses the boss fight: the score is set to the threshold, and the missile
        // bonus is dropped until the boss is gone.
        GameMechanics.instance.game_PlayerScore = 1100;
        Session.Seconds(6);
        var boss = UnityEngine.Object.FindObjectOfType<Boss>();
        for (int i = 0; i < 20 && boss; i++)
        {
            Play.DropOnShip(BonusSpawner.instance.missileBonusItem);
            Session.Seconds(1.5f);
        }
        Assert.True(Active.isCompleted);

        Play.Mission("4");
        Play.StartRun();
        // Mission 4 completes without input after 65 seconds of flying.
        Session.Seconds(65);
        Assert.True(Active.isCompleted);
    }

    [Fact]
    public void ACowSpottedDuringThePauseCompletesTheCowMission_BackTwiceThenResumesTheRun()
    {
        // 24 cows out of 25 is 96 percent, so one more cow completes the mission.
        Play.Mission("16", count: 24, progress: 96);
        Play.StartRun();
        Session.Seconds(10);
        Session.Tap("btn_pause");
        // Waits up to two minutes of paused time for a cow to cross.
        for (int second = 0; second < 120 && !Active.isCompleted; second++) Session.Seconds(1);
        Assert.True(Active.isCompleted);
        Session.Tap("btn_Close");
        Session.Seconds(1);
        // After the reward window, the first Escape keeps the game paused and the second resumes
        // it.
        Session.Escape();
        Session.Seconds(1);
        Assert.Equal(0f, Time.timeScale);
        Session.Escape();
        Session.Seconds(1);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ACowCrossingTheMenuCountsForTheCowMission()
    {
        Play.Mission("16");
        // With no run, waits up to two minutes of menu time for a satellite to count, then checks
        // that a cow sprite is among them.
        for (int second = 0; second < 120 && PlayerPrefs.GetInt("MissionDataInt") == 0; second++) Session.Seconds(1);
        Assert.Equal(1, PlayerPrefs.GetInt("MissionDataInt"));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Satellite>(), s => s.GetComponent<SpriteRenderer>().sprite.name == "cow");
    }
}
