/*
 * Runs boss fights through the Play and Session helpers of the GameTests base. A run is started
 * and the asteroid spawner is switched off, so only the boss and its drops act on the ship. The
 * score is then either earned by flying or set straight to 1100, and the simulated clock is
 * advanced while the tests check the boss, its music, drops, hook, retreat and the next boss. The
 * one piece of shared state is a static death counter fed by the static Boss.OnBossDie event, so a
 * test must zero it and subscribe before the rockets and unsubscribe after.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTests
{
    /// <summary>
    /// Static so that the static OnBossDie event can call CountDeath; the test that reads it zeroes
    /// it first.
    /// </summary>
    static int bossDeaths;
    static void CountDeath() => bossDeaths++;

    /// <summary>Rocket bonuses caught one after another until the boss is gone.</summary>
    static void FireRocketsAt(Boss boss)
    {
        // Stops once the boss object is destroyed, because Unity's bool conversion turns false,
        // and after 20 bonuses at most so that a boss that never falls cannot hang the test; each
        // 1.5-second wait gives a caught bonus time to act before the next drop.
        for (int i = 0; i < 20 && boss; i++)
        {
            Play.DropOnShip(BonusSpawner.instance.missileBonusItem);
            Session.Seconds(1.5f);
        }
    }

    static Boss Arrive(float score = 1100)
    {
        // Sets the score straight to the threshold value instead of flying there; half a second is
        // enough for the boss to appear and be found.
        GameMechanics.instance.game_PlayerScore = score;
        Session.Seconds(0.5f);
        return Object.FindObjectOfType<Boss>();
    }

    [Fact]
    public void AtTheThresholdTheBossArrives_RocketsBringItDown_AndItsCoinRewardPays()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        Boss boss = null;
        // Waits frame by frame, for at most 6900 frames, for the score earned by flying to call
        // the boss, so the score can be read at the moment it arrives.
        for (int frame = 0; frame < 115 * 60 && boss == null; frame++)
        {
            Session.Frames(1);
            boss = Object.FindObjectOfType<Boss>();
        }
        // The boss must come near the threshold, between 800 and just past 1100, and not far
        // beyond it.
        Assert.InRange(GameMechanics.instance.game_PlayerScore, 800, 1110);
        Assert.True(GameMechanics.isBossFight);
        Session.Seconds(2.5f);
        Assert.Equal("boss_music", MusicController.instance.GetComponent<AudioSource>().clip.name);
        Assert.True(Play.Shows("says: I am the  Evildrone"));
        // The score is frozen during the fight: one second later it has not moved.
        float score = GameMechanics.instance.game_PlayerScore;
        Session.Seconds(1);
        Assert.Equal(score, GameMechanics.instance.game_PlayerScore);

        bossDeaths = 0;
        int points = GameMechanics.instance.game_PlayerPoints;
        // Subscribed only around the rockets, so exactly one death event must be counted for this
        // boss.
        Boss.OnBossDie += CountDeath;
        FireRocketsAt(boss);
        Boss.OnBossDie -= CountDeath;
        Assert.False(boss);
        Assert.Equal(1, bossDeaths);
        Assert.False(GameMechanics.isBossFight);
        // The boss leaves a coin-type BonusItem behind; three seconds later the asteroids are
        // back, the music has stopped and the points have grown by at least 2.
        Assert.Contains(Object.FindObjectsOfType<BonusItem>(), b => b.bonusType == BonusItem.bonusItemType.coin);
        Session.Seconds(3);
        Assert.True(AsteroidSpawner.instance.enabled);
        Assert.False(MusicController.instance.GetComponent<AudioSource>().isPlaying);
        Assert.True(GameMechanics.instance.game_PlayerPoints >= points + 2);
    }

    [Fact]
    public void WithNoPowerUpOwnedTheFightDropsRocketsThatHurtTheBoss_AndADamagedShipARepairKit()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        var boss = Arrive();
        // A ship at 0.6 HP counts as damaged, so the fight's drops must include a repair kit
        // besides the rockets.
        PlayerController.instance.HP = 0.6f;
        Session.Seconds(6);
        var drops = Object.FindObjectsOfType<BonusItem>();
        Assert.Contains(drops, b => b.bonusType == BonusItem.bonusItemType.repair);
        float hp = boss.GetHP();
        // Catching the fight's own rocket drop by hand shows that it hurts the boss, not only the
        // missile bonus used elsewhere.
        Play.Catch(drops.First(b => b.bonusType == BonusItem.bonusItemType.bonusRockets).gameObject);
        Session.Seconds(3);
        Assert.True(boss.GetHP() < hp);
    }

    [Fact]
    public void AfterItsTimeTheBossRetreats_AndTheAsteroidsComeBack_ItsMusicHasPlayedOnceBefore()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        // Bonus spawning is held so that no rocket can end the fight early and the boss leaves on
        // its own time.
        BonusSpawner.instance.holdBonusSpawn = true;
        var boss = Arrive();
        // At 108 seconds the boss is still there but its music has already stopped; eight seconds
        // more and it is gone, leaving no coin.
        Session.Seconds(108);
        Assert.True(boss);
        Assert.False(MusicController.instance.GetComponent<AudioSource>().isPlaying);
        Session.Seconds(8);
        Assert.False(boss);
        Assert.False(GameMechanics.isBossFight);
        Assert.DoesNotContain(Object.FindObjectsOfType<BonusItem>(), b => b.bonusType == BonusItem.bonusItemType.coin);
        Assert.True(AsteroidSpawner.instance.enabled);
    }

    /// <summary>A run with a monkey owned, at its boss once the monkey has come.</summary>
    static Boss MonkeyFight()
    {
        // The arrange callback runs before the run starts, so the monkey is owned from the first
        // frame.
        Play.Run(arrange: () => GameExtensions.AddBonusItem(StoreAsset.MONKEY_GOOD.ItemId));
        AsteroidSpawner.instance.enabled = false;
        BonusSpawner.instance.holdBonusSpawn = true;
        var boss = Arrive();
        Session.Seconds(6);
        Assert.NotNull(Object.FindObjectOfType<Monkey>());
        return boss;
    }

    [Fact]
    public void AnOwnedMonkeyFliesToTheFirstBossAndBlowsUpNinetyPercentOfItsHp()
    {
        var boss = MonkeyFight();
        // The owned monkey is used up once it has come to the fight.
        Assert.Equal(0, GameExtensions.GetPowerUpItemAmount(StoreAsset.MONKEY_GOOD.ItemId));
        Session.Seconds(8);
        Assert.Null(Object.FindObjectOfType<Monkey>());
        Assert.Equal(0.2f, boss.GetHP(), 3);
    }

    [Fact]
    public void AnOwnedMonkeyWhoseBossFallsBeforeItHoldsOnGoesToo()
    {
        var boss = MonkeyFight();
        // A hit for the boss's whole remaining HP kills it at once, to check that the monkey
        // leaves with it.
        boss.BossHit(boss.GetHP());
        Session.Seconds(5);
        Assert.False(boss);
        Assert.Null(Object.FindObjectOfType<Monkey>());
    }

    [Fact]
    public void AHookThatReachesTheShipZapsAQuarterOfItsHp_AndHoldsItStillWhileTheZapLasts()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        Arrive();
        // A touch held on the left of the screen for 60 frames moves the ship past x -1.2, within
        // the hook's reach.
        Session.Touch(new Vector2(100, 500), new Vector2(100, 500), 60);
        Assert.True(PlayerController.instance.transform.position.x < -1.2f);
        // Waits up to 360 frames for the first damage; HP going from 1 to 0.75 is the quarter zap.
        for (int frame = 0; frame < 6 * 60 && PlayerController.instance.HP == 1f; frame++) Session.Frames(1);
        Assert.Equal(0.75f, PlayerController.instance.HP, 3);
        float x = PlayerController.instance.transform.position.x;
        // A touch on the far right for 30 frames would move a free ship, so an x unchanged to two
        // decimals shows that the ship is held.
        Session.Touch(new Vector2(980, 500), new Vector2(980, 500), 30);
        Assert.Equal(x, PlayerController.instance.transform.position.x, 2);
    }

    [Fact]
    public void TheNextBossComesAtTheScorePlusTheThreshold()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        var first = Arrive();
        Session.Seconds(5);
        FireRocketsAt(first);
        Assert.False(first);
        // One second after the kill no boss remains, so the boss found at 2300 must be a new
        // object.
        Session.Seconds(1);
        Assert.Null(Object.FindObjectOfType<Boss>());
        var second = Arrive(2300);
        Assert.NotNull(second);
        Assert.NotSame(first, second);
    }
}
