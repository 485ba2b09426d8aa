/*
 * Checks the run's basic rules: score over time, steering by touch or mouse, damage from
 * asteroids, coins and scrap, the themes' timing, and the extra-fuel start. Each test starts a run
 * through Play.Run, usually turns off the asteroid spawner, and then drops prefabs or sends
 * touches through Session. The results are read from GameMechanics and PlayerController.
 */
using UnityEngine;
using Xunit;

public class RunTests : GameTests
{
    [Fact]
    public void TheScoreRisesAboutTenASecondWhileTheShipFlies()
    {
        // Scene 2 is the run. Five seconds at about ten a second gives about 50, hence the range
        // 45 to 55. The label uses the score's f0 text, and Launch sets the invariant culture for
        // that text.
        Play.Run(seconds: 5);
        Assert.Equal(2, Session.Scene);
        Assert.InRange(GameMechanics.instance.game_PlayerScore, 45, 55);
        Assert.True(PlayerController.instance.isAlive);
        Assert.True(Play.Shows("score: " + GameMechanics.instance.game_PlayerScore.ToString("f0")));
    }

    [Fact]
    public void ATouchOnTheRightHalfSteersRight_OnTheLeftHalfLeft_WithinTheScreen()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        // x = 900 counts as the right half and x = 100 as the left. The left hold lasts 60 frames
        // because the ship first has to come back from the right.
        Session.Touch(new Vector2(900, 500), new Vector2(900, 500), 30);
        float right = PlayerController.instance.transform.position.x;
        Assert.True(right > 1f);
        Assert.True(right <= PlayerController.instance.playerBorders.y);
        Session.Touch(new Vector2(100, 500), new Vector2(100, 500), 60);
        Assert.True(PlayerController.instance.transform.position.x < -1f);
    }

    [Fact]
    public void OnADesktopTheMouseDragsTheShip()
    {
        Play.Run(arrange: () =>
        {
            Engine.deviceType = DeviceType.Desktop;
            PlayerPrefs.SetString("controlType", "drag");
        });
        AsteroidSpawner.instance.enabled = false;
        // WorldToScreenPoint gives the ship's pixel position, so the drag starts on the ship and
        // moves 400 pixels right over 30 frames.
        Vector2 ship = Camera.main.WorldToScreenPoint(PlayerController.instance.transform.position);
        Session.Touch(ship, new Vector2(ship.x + 400, ship.y), 30);
        Assert.True(PlayerController.instance.transform.position.x > 1f);
    }

    [Fact]
    public void AnAsteroidTakesHpBySizeAndTenScore()
    {
        // Ship 2 is given and chosen in prefs before Play is tapped, so the run flies it with a
        // base HP of 3.
        Play.Run(arrange: () =>
        {
            StoreAsset.SHIP2_GOOD.Give(1);
            PlayerPrefs.SetInt("shipType", 2);
        });
        AsteroidSpawner.instance.enabled = false;
        var ship = PlayerController.instance;
        Assert.Equal(2, ship.ShipType);
        Assert.Equal(3f, ship.BaseHP);
        // Worked: 3 - 0.25 = 2.75, then - 0.5 = 2.25, then - 1 = 1.25, and the ship is still
        // alive.
        float[] expected = { 2.75f, 2.25f, 1.25f };
        for (int size = 0; size < 3; size++)
        {
            float score = GameMechanics.instance.game_PlayerScore;
            Play.DropOnShip(AsteroidSpawner.instance.obstacles[size]);
            Session.Seconds(1);
            Assert.Equal(expected[size], ship.HP, 3);
            Assert.InRange(GameMechanics.instance.game_PlayerScore, score, score + 1);
        }
        Assert.True(ship.isAlive);
    }

    [Fact]
    public void ACoinCaughtCountsAPointAndFiveScore()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        float score = GameMechanics.instance.game_PlayerScore;
        Play.DropOnShip(CoinSpawner.Instance.coinPrefab, 2f);
        Session.Seconds(0.5f);
        Assert.Equal(1, GameMechanics.instance.game_PlayerPoints);
        // The range covers the coin's 5 plus about half a second of flight at ten a second.
        Assert.InRange(GameMechanics.instance.game_PlayerScore, score + 5, score + 11);
        Assert.True(Play.Shows("gui_points: 1"));
    }

    [Fact]
    public void ScrapHealsADamagedShipAndPaysAPointOtherwise()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        // The first scrap prefab. On an undamaged ship at 1 HP it pays a point.
        var scrap = Object.FindObjectOfType<ScrapMetalSpawner>().scrapMetal[0];
        Play.DropOnShip(scrap);
        Session.Seconds(1);
        Assert.Equal(1, GameMechanics.instance.game_PlayerPoints);

        Play.DropOnShip(AsteroidSpawner.instance.obstacles[0]);
        Session.Seconds(1);
        Assert.Equal(0.75f, PlayerController.instance.HP, 3);
        Play.DropOnShip(scrap);
        Session.Seconds(1);
        // Traced: at 0.75 HP the scrap heals 0.15, up to 0.9, and pays no point, so the points
        // stay at 1.
        Assert.Equal(0.9f, PlayerController.instance.HP, 3);
        Assert.Equal(1, GameMechanics.instance.game_PlayerPoints);
    }

    [Fact]
    public void AfterAMinuteTheNextThemesAsteroidsAndPlanetTakeOver_TheLastThemeStays_TheNextRunStartsOver()
    {
        Play.Run();
        AsteroidSpawner.instance.enabled = false;
        BonusSpawner.instance.holdBonusSpawn = true;
        // Checking at 58 and then 60 seconds brackets the one-minute switch from the default
        // theme.
        Session.Seconds(58);
        Assert.Equal("theme_default", AsteroidThemeManager.GetCurrentTheme.name);
        Session.Seconds(2);
        Assert.Equal("theme_dwarf_planet", AsteroidThemeManager.GetCurrentTheme.name);
        Assert.NotNull(GameObject.Find("theme_dwarf_planet_planet(Clone)"));
        Session.Seconds(4);
        Assert.All(AsteroidSpawner.instance.obstacles, o => Assert.Equal(9, o.layer));

        // No boss in this run: its fight would hold the themes' clock.
        GameMechanics.instance.game_PlayerScore = 0;
        Session.Seconds(58);
        // A minute later the third theme takes over and the dwarf planet's object is gone.
        Assert.Equal("theme_s0103", AsteroidThemeManager.GetCurrentTheme.name);
        Assert.Null(GameObject.Find("theme_dwarf_planet_planet(Clone)"));
        GameMechanics.instance.game_PlayerScore = 0;
        // After 62 more seconds the last theme is still current.
        Session.Seconds(62);
        Assert.Equal("theme_s0103", AsteroidThemeManager.GetCurrentTheme.name);

        Play.ExitARun();
        AsteroidSpawner.instance.enabled = false;
        BonusSpawner.instance.holdBonusSpawn = true;
        // The new run starts over at the default theme, so after a minute the dwarf planet is
        // back.
        Session.Seconds(60);
        Assert.Equal("theme_dwarf_planet", AsteroidThemeManager.GetCurrentTheme.name);
    }
}

public class EasyStartTests : GameTests
{
    [Fact]
    public void ExtraFuelStartsTheRunAtDoubleSpeedUnderTheShieldAndUsesOneBarrel()
    {
        // Three barrels are set before the start; the start uses one. Half a second in, the run is
        // at double speed with the shield up and the ship invulnerable.
        Play.Run(seconds: 0.5f, arrange: () => PlayerPrefs.SetInt("extraFuel_val", 3));
        Assert.Equal(2, PlayerPrefs.GetInt("extraFuel_val"));
        Assert.Equal(2f, Time.timeScale);
        Assert.True(Shield.instance.isActive);
        Assert.True(PlayerController.instance.isInvlunerable);
    }
}
