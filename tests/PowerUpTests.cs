/*
 * Checks each power-up in a run started through Play, with the asteroid spawner turned off so only
 * what a test places can reach the ship. A test drops a bonus prefab or an asteroid just above the
 * ship, lets Session advance frames or seconds, and reads the effect back from the game's
 * singletons: time scale, Shield, the ship's HP, the score and the spawners' flags. BlackHoleTests
 * places the hole prefab at an offset from the ship in the same way. Both classes derive from
 * GameTests, so a test also fails if game code threw.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Type = BonusItem.bonusItemType;

public class PowerUpTests : GameTests
{
    /// <summary>
    /// The HP an asteroid takes grows with this index: RunTests measures 0.25, 0.5 and 1 for
    /// indexes 0, 1 and 2.
    /// </summary>
    static GameObject Asteroid(int size) => AsteroidSpawner.instance.obstacles[size];

    [Fact]
    public void AShieldBoughtInTheGarageDropsInTheRunAndStopsAsteroids()
    {
        // This is exactly the shield's price, which StoreTests shows as 15 coins, so the purchase
        // below leaves nothing over.
        Play.Garage(coins: 15);
        // The second category opens on extra fuel, and one step right shows the shield, as
        // StoreTests checks.
        Session.Tap("category(Clone)#2");
        Session.Tap("btn_Right");
        Session.Tap("btn_Buy");
        Session.Tap("btn_Start");
        Session.Seconds(1);
        AsteroidSpawner.instance.enabled = false;
        string shield = StoreAsset.BONUS_SHIELD_GOOD.ItemId;
        // A bought shield stays owned until the run drops it; catching the drop below brings the
        // count back to 0.
        Assert.Equal(1, GameExtensions.GetPowerUpItemAmount(shield));
        BonusItem drop = null;
        // Polls every frame, for up to 1200 frames, for any BonusItem in the scene. With the
        // asteroid spawner off, the item found is expected to be the owned shield's drop.
        for (int frame = 0; frame < 20 * 60 && drop == null; frame++)
        {
            Session.Frames(1);
            drop = Object.FindObjectOfType<BonusItem>();
        }
        Assert.Equal(Type.shield, drop.bonusType);
        Play.Catch(drop.gameObject);
        Assert.Equal(0, GameExtensions.GetPowerUpItemAmount(shield));
        Assert.True(Shield.instance.isActive);

        // With the shield up, the biggest asteroid costs no HP and is destroyed itself, while the
        // score still rises.
        float score = GameMechanics.instance.game_PlayerScore;
        Play.DropOnShip(Asteroid(2), 2f);
        Session.Seconds(1);
        Assert.Equal(1f, PlayerController.instance.HP);
        Assert.Empty(Object.FindObjectsOfType<Asteroid>());
        Assert.InRange(GameMechanics.instance.game_PlayerScore, score + 19, score + 21);

        // One more past the screen's left edge: its +10 is drawn back toward the centre, on screen.
        Session.Touch(new Vector2(100, 500), new Vector2(100, 500), 120);
        // The 120-frame hold on the left half moves the ship toward its left border. The asteroid
        // is then spawned at x = -3, two units above the ship.
        var edge = GameStaticExtensions.Spawn(Asteroid(2), new Vector3(-3f, PlayerController.instance.transform.position.y + 2, 0), Quaternion.identity);
        Session.Seconds(1);
        Assert.False(edge);
        // The label's position is compared in screen pixels, from 0 to Screen.width.
        Assert.InRange(bonusScoreController.Instance.transform.position.x, 0, Screen.width);
    }

    /// <summary>
    /// Drops the bonus prefab for that type at the default 1.2 units above the ship. 0.6 seconds is
    /// long enough for it to fall and be caught.
    /// </summary>
    static void Catch(Type type)
    {
        Play.DropOnShip(Play.Bonus(type));
        Session.Seconds(0.6f);
    }

    [Fact]
    public void SpeedBoostsRunTimeFaster_WithTheShieldOrWithout_AndTheTimeSlowerSlowsItForTenRealSeconds()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        // Traced: the speed boost gives a time scale of 2 with the shield on. Nine seconds after
        // the catch the scale is back to 1.
        Catch(Type.speedBoost);
        Session.Seconds(1);
        Assert.Equal(2f, Time.timeScale);
        Assert.True(Shield.instance.isActive);
        Session.Seconds(8);
        Assert.Equal(1f, Time.timeScale);

        Session.Seconds(4);
        // The bad boost speeds time to 1.65 and brings no shield.
        Catch(Type.badSpeedBoost);
        Session.Seconds(1);
        Assert.Equal(1.65f, Time.timeScale);
        Assert.False(Shield.instance.isActive);
        Session.Seconds(8);

        // The time slower still holds 0.75 nine seconds after the catch and has ended by twelve,
        // bracketing the ten seconds in the test's name.
        Catch(Type.timeSlower);
        Session.Seconds(1);
        Assert.Equal(0.75f, Time.timeScale);
        Session.Seconds(8);
        Assert.Equal(0.75f, Time.timeScale);
        Session.Seconds(3);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheRepairKitGivesHalfTheBaseHpBack()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        // Worked: starting from 1 HP, the small asteroid leaves 0.75 and the next size leaves
        // 0.25. The kit then adds 0.5, half the base of 1, for 0.75.
        Play.DropOnShip(Asteroid(0));
        Session.Seconds(1);
        Play.DropOnShip(Asteroid(1));
        Session.Seconds(1);
        Assert.Equal(0.25f, PlayerController.instance.HP, 3);
        Catch(Type.repair);
        Assert.Equal(0.75f, PlayerController.instance.HP, 3);
    }

    [Fact]
    public void TheNuclearBombDestroysEveryAsteroidOnScreen_AndHoldsNewOnesForFourSeconds_EvenCaughtLateInItsLife()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        // Holds the bonus spawner, so no other drop can reach the ship while the three asteroids
        // are placed.
        BonusSpawner.instance.holdBonusSpawn = true;
        foreach (var x in new[] { -2f, 0f, 2f })
            GameStaticExtensions.Spawn(Asteroid(1), new Vector3(x, 3, 0), Quaternion.identity);
        // The bomb clears all three asteroids without costing the ship its life. Four seconds
        // later the asteroid spawner is running again.
        Catch(Type.nuclearBomb);
        Assert.Empty(Object.FindObjectsOfType<Asteroid>());
        Assert.True(PlayerController.instance.isAlive);
        Session.Seconds(4);
        Assert.True(AsteroidSpawner.instance.enabled);

        // Seven seconds of falling: the item's own ten seconds end before the four of the hold.
        AsteroidSpawner.instance.enabled = false;
        // Dropped from 17.5 units, the bomb falls for several seconds before the ship catches it.
        // The hold still starts at the catch, so the spawner is back four seconds after that.
        var bomb = Play.DropOnShip(Play.Bonus(Type.nuclearBomb), 17.5f);
        Session.Seconds(7.5f);
        Assert.False(bomb.GetComponent<Collider2D>().enabled);
        Session.Seconds(4);
        Assert.True(AsteroidSpawner.instance.enabled);
    }

    [Fact]
    public void RocketsFlyAtTheAsteroidsAndDestroyThem()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        int hits = 0;
        Rocket.EventsHandler count = target => hits++;
        Rocket.OnEnemyHit += count;
        foreach (var x in new[] { -2f, 0f, 2f })
            GameStaticExtensions.Spawn(Asteroid(1), new Vector3(x, 3, 0), Quaternion.identity);
        // Rockets leave the scene after they hit, so a set gathers every rocket seen over 180
        // frames. Ten distinct rockets are expected.
        var fired = new System.Collections.Generic.HashSet<Rocket>();
        Play.DropOnShip(Play.Bonus(Type.bonusRockets));
        for (int frame = 0; frame < 180; frame++)
        {
            Session.Frames(1);
            fired.UnionWith(Object.FindObjectsOfType<Rocket>());
        }
        Rocket.OnEnemyHit -= count;
        Assert.Equal(10, fired.Count);
        // Of the three asteroids, at least two must be gone, and OnEnemyHit must have counted at
        // least one hit for each of them.
        int destroyed = 3 - Object.FindObjectsOfType<Asteroid>().Length;
        Assert.True(destroyed >= 2);
        Assert.True(hits >= destroyed);
    }

    [Fact]
    public void TheCoinMagnetPullsCoinsWithinFourUnits()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        // Worked: the coin is spawned 2.5 units right and 2.5 up, about 3.54 units away, inside
        // the magnet's four. It is pulled in within a second and counts one point.
        Catch(Type.coinMagnet);
        var ship = PlayerController.instance.transform.position;
        var coin = GameStaticExtensions.Spawn(CoinSpawner.Instance.coinPrefab, new Vector3(ship.x + 2.5f, ship.y + 2.5f, 0), Quaternion.identity);
        Session.Seconds(1);
        Assert.Equal(1, GameMechanics.instance.game_PlayerPoints);
        Assert.False(coin.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void ARandomBonusIsOneOfTheOwnedPowerUps()
    {
        // arrange runs after the relaunch and before Play, so the time slower is the only owned
        // power-up. The random bonus must turn into it, which the 0.75 time scale shows.
        Play.Run(arrange: () => GameExtensions.AddBonusItem(StoreAsset.BONUS_TIMESLOWER_GOOD.ItemId));
        AsteroidSpawner.instance.enabled = false;
        Catch(Type.randomBonus);
        Session.Seconds(1);
        Assert.Equal(0.75f, Time.timeScale);
    }
}

public class BlackHoleTests : GameTests
{
    static Blackhole Hole(float dx, float dy)
    {
        var ship = PlayerController.instance.transform.position;
        return GameStaticExtensions.Spawn(AsteroidSpawner.instance.blackHolePrefab, new Vector3(ship.x + dx, ship.y + dy, 0), Quaternion.identity).GetComponent<Blackhole>();
    }

    [Fact]
    public void ABlackHoleSwallowsWhatFallsInAndPullsTheShipToItsCoreWhereItDies()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        var ship = PlayerController.instance;
        // The hole is placed 1.3 units right and 0.3 up, close enough that within 0.3 seconds the
        // hole flags the ship as near and pulls it right.
        var hole = Hole(1.3f, 0.3f);
        // The small asteroid starts 0.8 units up and right of the hole and falls into it.
        var asteroid = GameStaticExtensions.Spawn(AsteroidSpawner.instance.obstacles[0], hole.transform.position + new Vector3(0.8f, 0.8f, 0), Quaternion.identity);
        float x = ship.transform.position.x, score = GameMechanics.instance.game_PlayerScore;
        Session.Seconds(0.3f);
        Assert.True(hole.playerNearBlackHole);
        Assert.True(ship.transform.position.x > x + 0.1f);
        Assert.True(GameMechanics.instance.game_PlayerScore > score + 3 + 3);
        // Three seconds later the asteroid has been swallowed and the ship, pulled to the core, is
        // dead.
        Session.Seconds(3);
        Assert.False(asteroid);
        Assert.False(ship.isAlive);
    }

    [Fact]
    public void UnderTheWhiteHoleTheShipIsNotSwallowed()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        // The white hole is caught first. The black hole then sits 0.2 units above the ship, yet
        // the ship is still alive three seconds later.
        Play.DropOnShip(Play.Bonus(Type.whiteHole));
        Session.Seconds(0.6f);
        Hole(0, 0.2f);
        Session.Seconds(3);
        Assert.True(PlayerController.instance.isAlive);
    }
}
