using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene 2, a run. Layers: 8, 9 and 10 the asteroids of the three themes (default, the Dwarf Planet,
/// S0103), 11 harmless asteroids, 12 pick-ups (coins, bonuses, scrap), 13 the ship's shield,
/// 15 the ship's rockets, 16 the boss's rockets; GameMechanics sets which of them ignore each other.
/// </summary>
static partial class Scenes
{
    /// <summary>
    /// Builds scene 2 from code. The numbers are sprite sizes in screen pixels and positions in
    /// world units.
    /// </summary>
    static void Run()
    {
        var canvas = Canvas();
        var camera = MainCamera(typeof(ControllingCameraAspectScript), typeof(CameraShaker));
        Extensions();

        // Both backdrops fill the 1080 x 1920 screen and carry the "background" tag.
        foreach (var name in new[] { "bg_space", "bg_nebula" })
        {
            var bg = Obj(name, null);
            bg.tag = "background";
            Picture(bg, name, 1080, 1920);
        }
        Picture(Obj("earth", null), "earth", 1080, 400).transform.position = new Vector3(0, -4.5f, 0);
        Picture(Obj("earth_sky", null), "earth_sky", 1080, 300).transform.position = new Vector3(0, -3.5f, 0);
        var particles = Obj("space_dust", null, typeof(ParticleSystem));
        particles.tag = "particles";
        var themes = Themes();
        // Rock size grows as speed falls. Size 0 is 30 px at speed 4, size 1 is 60 px at speed 3
        // and size 2 is 90 px at speed 2. They start at (-2,0), (0,2) and (2,4).
        foreach (var size in new[] { 0, 1, 2 })
        {
            var rock = Obj("background_asteroid" + (size + 1), null, typeof(SpriteRenderer), typeof(BackgroundAsteroid));
            Picture(rock, "background_asteroid" + (size + 1), 30 + 30 * size, 30 + 30 * size);
            Set(rock.GetComponent<BackgroundAsteroid>(), "spriteType", size);
            Set(rock.GetComponent<BackgroundAsteroid>(), "speed", 4f - size);
            Set(rock.GetComponent<BackgroundAsteroid>(), "isRandomRotationAngle", true);
            rock.transform.position = new Vector3(-2 + 2 * size, 2 * size, 0);
        }
        // Two star layers move down at speeds 1 and 2.
        foreach (var i in new[] { 1, 2 })
        {
            var stars = Obj("stars" + i, null, typeof(SpriteRenderer), typeof(ObjectMovement));
            Picture(stars, "stars", 1080, 1920);
            stars.GetComponent<ObjectMovement>().movementDirection = ObjectMovement.MovementDirection.down;
            stars.GetComponent<ObjectMovement>().speed = i;
        }

        var pause = Place(Button(canvas.transform, "btn_pause", "II"), 450, 850, 120, 120).GetComponent<Button>();
        var bonusScore = UI("bonus_score", canvas.transform, typeof(Text), typeof(bonusScoreController));
        // The bonus score text starts fully transparent.
        bonusScore.GetComponent<Text>().color = new Color(1, 1, 1, 0);
        var fps = UI("fps", canvas.transform, typeof(Text), typeof(HUDFPS));
        // The FPS counter writes into the Text on its own object.
        fps.GetComponent<HUDFPS>().guiFPS = fps.GetComponent<Text>();
        var music = Add<MusicController>("Music", null);
        music.gameoverMusic = Sound("gameover_music", 30f);
        Audio(music.gameObject, null, loop: true);
        var scrap = Pickup<ScrapMetal>("scrap_metal", 40);
        scrap.GetComponent<ScrapMetal>().acquireSound = Sound("scrap", 0.5f);
        // Scrap metal is the spawner's only prefab.
        Add<ScrapMetalSpawner>("ScrapMetalSpawner", null).scrapMetal = new[] { scrap };

        var mechanics = Add<GameMechanics>("GameMechanics", null);
        mechanics.PlayerGUI_Prefab = PlayerGui();
        mechanics.HPBarPrefab = HpBar("boss_hp_bar");
        mechanics.explosion_large = Explosion("explosion_large", 1.5f, true);
        mechanics.explosion_small = Explosion("explosion_small", 0.5f, false);
        mechanics.GaragePrefab = Garage();
        mechanics.hintPrefab = Hint();
        mechanics.PhraseCloudPrefab = PhraseCloud();
        mechanics.MonkeyPrefab = Monkey();
        mechanics.arrayOfSputniks = Satellites();
        mechanics.pref_pauseMenu = PauseMenu(mechanics);
        mechanics.pref_ReviveWindow = ReviveWindow();
        // One blank 32 x 32 texture serves all three fields.
        mechanics.pointTexture = mechanics.deadTexture = mechanics.starTexture = new Texture2D(32, 32);
        // The pause button calls show_GUIMenu with the pause menu prefab.
        Wire(pause, mechanics, "show_GUIMenu", mechanics.pref_pauseMenu);

        var spawner = Add<AsteroidSpawner>("AsteroidSpawner", null);
        spawner.enabled = true;
        // Asteroid speeds are multiplied by a value from 0.5 to 1.5.
        spawner.speedMultiplerRange = new Vector2(0.5f, 1.5f);
        spawner.AsteroidParts = AsteroidParts();
        spawner.asteroidHarmless = HarmlessAsteroid();
        spawner.blackHolePrefab = BlackHole();
        // The spawner starts with the default theme's asteroids, which are themes[0] on layer 8.
        spawner.obstacles = themes[0].AsteroidsPrefabs;

        var coins = Add<CoinSpawner>("CoinSpawner", null);
        // Coins start at y 6, above the ship's start at -π.
        coins.transform.position = new Vector3(0, 6, 0);
        coins.coinPrefab = Coin("coin");
        coins.steampunkCoinPrefab = Coin("steampunk_coin");
        coins.pointsRewardPrefab = PointsReward();

        var bonuses = Add<BonusSpawner>("BonusSpawner", null);
        bonuses.activeBonusItems = new List<GameObject>();
        // The bad speed bonus shares the speed good's id, and the random bonus has no id.
        bonuses.bonusItems = new[]
        {
            Bonus("bonus_shield", BonusItem.bonusItemType.shield, StoreAsset.BONUS_SHIELD_GOOD_INFO[0]),
            Bonus("bonus_speed", BonusItem.bonusItemType.speedBoost, StoreAsset.BONUS_SPEED_GOOD_INFO[0]),
            Bonus("bonus_bad_speed", BonusItem.bonusItemType.badSpeedBoost, StoreAsset.BONUS_SPEED_GOOD_INFO[0]),
            Bonus("bonus_time_slower", BonusItem.bonusItemType.timeSlower, StoreAsset.BONUS_TIMESLOWER_GOOD_INFO[0]),
            Bonus("bonus_nuclear_bomb", BonusItem.bonusItemType.nuclearBomb, StoreAsset.BONUS_NUCLEARBOMB_GOOD_INFO[0]),
            Bonus("bonus_coin_magnet", BonusItem.bonusItemType.coinMagnet, StoreAsset.BONUS_COINMAGNET_GOOD_INFO[0]),
            Bonus("bonus_white_hole", BonusItem.bonusItemType.whiteHole, StoreAsset.BONUS_WHITEHOLE_GOOD_INFO[0]),
            Bonus("bonus_random", BonusItem.bonusItemType.randomBonus, ""),
        };
        // The rockets, repair and boss bomb are kept outside the list above, each with an empty
        // id.
        bonuses.missileBonusItem = Bonus("bonus_rockets", BonusItem.bonusItemType.bonusRockets, "");
        bonuses.repairBonusItem = Bonus("bonus_repair", BonusItem.bonusItemType.repair, "");
        bonuses.nuclearBonusItem = Bonus("bonus_nuclear_bomb_boss", BonusItem.bonusItemType.nuclearBomb, "");

        // The boss list holds only the Evildrone.
        mechanics.bosses = new List<GameObject> { Evildrone() };
        Ship();
        var friends = UI("FBFriendShips", null, typeof(FBFriendShipsController));
        friends.GetComponent<FBFriendShipsController>().friendShipPrefab = FriendShip();
    }

    // ------------------------------------------------------------ the ship

    static void Ship()
    {
        var ship = Obj("Player", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(Animator));
        ship.tag = "Player";
        // The ship starts low on the screen, at y = -π.
        ship.transform.position = new Vector3(0, -Mathf.PI, 0);
        Picture(ship, "ship", 100, 100);
        Audio(ship, Sound("engine_start", 2f), playOnAwake: true);
        var player = ship.AddComponent<PlayerController>();

        var shield = Obj("shield", ship.transform, typeof(SpriteRenderer), typeof(AudioSource), typeof(ParticleSystem), typeof(PolygonCollider2D), typeof(Shield));
        // The shield sits on layer 13, which GameMechanics can set to ignore other layers.
        shield.layer = 13;
        // The shield is drawn larger than the 100 px ship, at 160 px, and starts fully
        // transparent.
        Picture(shield, "shield", 160, 160).color = new Color(1, 1, 1, 0);
        // Neither the shield's sound nor its particles start when it is created.
        shield.GetComponent<AudioSource>().playOnAwake = false;
        shield.GetComponent<ParticleSystem>().playOnAwake = false;
        // As a trigger the shield reports contacts without pushing anything.
        shield.GetComponent<PolygonCollider2D>().isTrigger = true;
        shield.GetComponent<Shield>().ShieldOnSound = Sound("shield_on", 1f);
        shield.GetComponent<Shield>().ShieldOffSound = Sound("shield_off", 1f);
        player.playerShield = shield;

        var gun = Obj("missile_gun", ship.transform, typeof(Animator), typeof(MissileGunScript));
        // The gun sits 0.3 above the ship's centre, and its palm sits 0.2 above the gun.
        gun.transform.localPosition = new Vector3(0, 0.3f, 0);
        var script = gun.GetComponent<MissileGunScript>();
        script.missilePrefab = Rocket();
        var palm = Obj("palm", gun.transform);
        palm.transform.localPosition = new Vector3(0, 0.2f, 0);
        // These fields are set by name through Set rather than by assignment.
        Set(script, "Palm", palm);
        Set(script, "FlameAnimator", Obj("flame", gun.transform, typeof(Animator)).GetComponent<Animator>());
        Set(script, "startAnimation", Animation("missile_gun_start", 0.5f));
        player.PlayerMissileGun = gun;
        player.missileGunReference = script;

        player.UIPlayerHpPrefab = HpBar("player_hp_bar");
        player.sparksPrefab = Prefab(Obj("sparks", null, typeof(ParticleSystem)));
        var zap = Obj("zap", null, typeof(SpriteRenderer));
        Audio(zap, Sound("zap", 1.5f), playOnAwake: true);
        player.zapDamagePrefab = Prefab(zap);
        player.engine_loop_sound = Sound("engine_loop", 3f);
        player.player_lowHP_sound = Sound("low_hp", 1f);
        player.speedUpSound = Sound("speed_up", 1f);
        player.speedDownSound = Sound("speed_down", 1f);
        player.shieldLowSound = Sound("shield_low", 1f);
        player.CoinMagnetDisabledClip = Sound("coin_magnet_off", 0.5f);
        player.TimeSlowerEffectPrefab = Effect("time_slower_effect");
        player.CoinMagnetEffectPrefab = Effect("coin_magnet_effect");
        player.BlackHoleShieldPrefab = Effect("white_hole_effect");
        player.SteamPunkEffectPrefab = Effect("steampunk_effect");
    }

    static GameObject Effect(string name) => Prefab(Obj(name, null, typeof(ParticleSystem), typeof(ParticlesEffectController)));

    static GameObject Rocket()
    {
        var rocket = Obj("rocket", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(AudioSource), typeof(Rocket));
        // Player rockets use layer 15, apart from the boss's rockets on 16.
        rocket.layer = 15;
        Picture(rocket, "rocket", 20, 40);
        rocket.GetComponent<AudioSource>().clip = Sound("rocket_launch", 2f);
        rocket.GetComponent<AudioSource>().playOnAwake = false;
        Set(rocket.GetComponent<Rocket>(), "speed", 1.5f);
        // Each player rocket deals 40 damage at speed 1.5.
        Set(rocket.GetComponent<Rocket>(), "damage", 40f);
        Obj("trail", rocket.transform, typeof(ParticleSystem));
        return Prefab(rocket);
    }

    static GameObject HpBar(string name)
    {
        var bar = UI(name, null, typeof(Image), typeof(HpBar));
        var fill = UI("hp_fill", bar.transform, typeof(Image), typeof(HPBit));
        // The bar is given its child's fill image.
        Set(bar.GetComponent<HpBar>(), "bitImage", fill.GetComponent<Image>());
        return Prefab(bar);
    }

    static GameObject PlayerGui()
    {
        var gui = UI("player_gui", null);
        // The "playerGUI" and "gui_points" tags let these objects be found by tag.
        gui.tag = "playerGUI";
        Label(gui.transform, "distance_title", "DISTANCE");
        Label(gui.transform, "score", "0");
        var points = UI("gui_points", gui.transform, typeof(Text));
        points.tag = "gui_points";
        foreach (var i in new[] { 1, 2, 3 }) UI("star" + i, points.transform, typeof(Image)).GetComponent<Image>().sprite = Art("star");
        return Prefab(gui);
    }

    static GameObject Hint()
    {
        var hint = Obj("hint", null, typeof(SpriteRenderer), typeof(Hint));
        Picture(hint, "hint");
        hint.GetComponent<Hint>().hints = new[] { Art("hint_tap"), Art("hint_rotate"), Art("hint_drag") };
        return Prefab(hint);
    }

    // ------------------------------------------------------------ asteroids and themes

    static AsteroidTheme[] Themes()
    {
        var manager = Add<AsteroidThemeManager>("AsteroidThemeManager", null);
        // Each theme is a name and its asteroid layer: default on 8, Dwarf Planet on 9, S0103 on
        // 10.
        var themes = new[] { ("theme_default", 8), ("theme_dwarf_planet", 9), ("theme_s0103", 10) }.Select(t =>
        {
            var theme = Obj(t.Item1, manager.transform, typeof(SpriteRenderer), typeof(AsteroidTheme)).GetComponent<AsteroidTheme>();
            // Only the default theme's backdrop is visible at the start.
            Picture(theme.gameObject, t.Item1, 1080, 1920).enabled = t.Item2 == 8;
            // Each theme has small, medium and big asteroids on its own layer, named for example
            // theme_default_small.
            Set(theme, "asteroidsPrefabs", new[] { global::Asteroid.AsteroidType.small, global::Asteroid.AsteroidType.medium, global::Asteroid.AsteroidType.big }
                .Select(size => Asteroid(t.Item1 + "_" + size, size, t.Item2)).ToArray());
            Set(theme, "harmlessAsteroidSprite", Art(t.Item1 + "_harmless", 40, 40));
            Set(theme, "backgroundAsteroids", new[] { Art(t.Item1 + "_bg_small"), Art(t.Item1 + "_bg_medium"), Art(t.Item1 + "_bg_large") });
            Set(theme, "asteroidPart", Art(t.Item1 + "_part", 20, 20));
            var planet = Obj(t.Item1 + "_planet", null, typeof(SpriteRenderer), typeof(StarMovement));
            Picture(planet, t.Item1 + "_planet", 300, 300);
            planet.GetComponent<StarMovement>().offset = new Vector2(-5, -2);
            // The planet's travel takes its theme's minute: it has crossed the screen by then.
            planet.GetComponent<StarMovement>().travelTime = 60;
            Set(theme, "star", Prefab(planet));
            return theme;
        }).ToArray();
        // The first theme, on layer 8, is the default.
        Set(manager, "defaultTheme", themes[0]);
        manager.themeList = themes;
        return themes;
    }

    static GameObject Asteroid(string name, Asteroid.AsteroidType type, int layer)
    {
        var asteroid = Obj(name, null, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(Asteroid));
        asteroid.layer = layer;
        // Only big asteroids are tagged "asteroid_large"; small and medium ones share "asteroid".
        asteroid.tag = type == global::Asteroid.AsteroidType.big ? "asteroid_large" : "asteroid";
        // Asteroid sizes are 50, 80 and 120 px.
        float size = type == global::Asteroid.AsteroidType.small ? 50 : type == global::Asteroid.AsteroidType.medium ? 80 : 120;
        Picture(asteroid, name, size, size);
        var script = asteroid.GetComponent<Asteroid>();
        script.asteroidType = type;
        script.speed = 20;
        script.rotationSpeed = 30;
        return Prefab(asteroid);
    }

    static GameObject HarmlessAsteroid()
    {
        var rock = Obj("asteroid_harmless", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(AsteroidHarmless));
        // Harmless asteroids sit on layer 11, apart from the themed asteroid layers.
        rock.layer = 11;
        Picture(rock, "asteroid_harmless", 40, 40);
        var script = rock.GetComponent<AsteroidHarmless>();
        script.speed = 2;
        script.asteroidHarmlessSound = Sound("harmless_hit", 0.3f);
        script.spriteArray = new[] { Art("asteroid_harmless") };
        return Prefab(rock);
    }

    static GameObject AsteroidParts()
    {
        var parts = Obj("asteroid_parts", null, typeof(SpriteRenderer), typeof(AsteroidPartsController));
        Picture(parts, "asteroid_parts", 60, 60);
        Set(parts.GetComponent<AsteroidPartsController>(), "s", new Shader { name = "Sprites/Default" });
        return Prefab(parts);
    }

    static GameObject BlackHole()
    {
        var hole = Obj("black_hole", null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(PolygonCollider2D), typeof(Rigidbody2D), typeof(Blackhole));
        hole.tag = "blackHole";
        Picture(hole, "black_hole", 200, 200);
        // The solid circle is 0.6 across and the trigger polygon is 3 by 3, so the trigger reaches
        // well beyond the core.
        hole.GetComponent<CircleCollider2D>().size = new Vector2(0.6f, 0.6f);
        hole.GetComponent<PolygonCollider2D>().size = new Vector2(3f, 3f);
        hole.GetComponent<PolygonCollider2D>().isTrigger = true;
        hole.GetComponent<Blackhole>().speed = 10;
        return Prefab(hole);
    }

    static GameObject Explosion(string name, float seconds, bool large)
    {
        var explosion = Obj(name, null, typeof(SpriteRenderer), typeof(AudioSource));
        explosion.tag = "effects";
        Picture(explosion, name, 100, 100);
        var sound = Sound(name, seconds);
        // For both kinds the sound doesn't start on creation. A large explosion holds its sound in
        // Explosion; a small one holds it as the AudioSource's clip.
        explosion.GetComponent<AudioSource>().playOnAwake = false;
        if (large) explosion.AddComponent<Explosion>().explosionSound = sound;
        else
        {
            explosion.GetComponent<AudioSource>().clip = sound;
            explosion.AddComponent<ExplosionSmall>();
        }
        return Prefab(explosion);
    }

    // ------------------------------------------------------------ pick-ups

    static GameObject Pickup<T>(string name, float size) where T : Component
    {
        var item = Obj(name, null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(T));
        // All pick-ups use layer 12 and trigger colliders.
        item.layer = 12;
        Picture(item, name, size, size);
        item.GetComponent<CircleCollider2D>().isTrigger = true;
        return Prefab(item);
    }

    static GameObject Coin(string name)
    {
        var coin = Pickup<Coin>(name, 40);
        // The "point" tag is what the state report counts as coins on screen.
        coin.tag = "point";
        coin.GetComponent<Coin>().pickupSounds = new[] { Sound("coin1", 0.3f), Sound("coin2", 0.3f) };
        return coin;
    }

    /// <summary>The boss's reward: the coin bonus in a ring of coins.</summary>
    static GameObject PointsReward()
    {
        var reward = Obj("points_reward", null);
        // The coin bonus sits in the centre, with four coins 0.8 units away to the left, right,
        // top and bottom. SetParent with false keeps their local positions.
        Bonus("bonus_coins", BonusItem.bonusItemType.coin, "").transform.SetParent(reward.transform, false);
        foreach (var offset in new[] { new Vector3(-0.8f, 0, 0), new Vector3(0.8f, 0, 0), new Vector3(0, 0.8f, 0), new Vector3(0, -0.8f, 0) })
        {
            var coin = Coin("coin");
            coin.transform.SetParent(reward.transform, false);
            coin.transform.localPosition = offset;
        }
        return Prefab(reward);
    }

    static GameObject Bonus(string name, BonusItem.bonusItemType type, string itemId)
    {
        var bonus = Pickup<BonusItem>(name, 60).GetComponent<BonusItem>();
        bonus.bonusType = type;
        bonus.itemId = itemId;
        bonus.pickupSound = Sound(name + "_pickup", 0.5f);
        return bonus.gameObject;
    }

    // ------------------------------------------------------------ the boss

    static GameObject Evildrone()
    {
        var boss = Obj("Evildrone", null, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(AudioSource), typeof(Animator), typeof(Evildrone));
        boss.tag = "boss";
        // The boss starts above the screen at y 9.
        boss.transform.position = new Vector3(0, 9, 0);
        Picture(boss, "evildrone", 400, 200);
        boss.GetComponent<AudioSource>().playOnAwake = false;
        // The Animator's controller is replaced by EvildroneHooks.
        boss.GetComponent<Animator>().controller = new EvildroneHooks();
        var drone = boss.GetComponent<Evildrone>();
        drone.MusicTheme = Sound("boss_music", 60f);
        drone.MonkeyAnchor = Obj("MonkeyAnchor", boss.transform).transform;
        drone.MonkeyAnchor.localPosition = new Vector3(0.8f, 0.6f, 0);
        Set(drone, "speechBubbleAnchor", Obj("SpeechBubbleAnchor", boss.transform).transform);
        Set(drone, "HPBarOffset", new Vector2(0, 0.2f));
        drone.mouthHatch = Obj("mouth_hatch", boss.transform, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(BossPart)).transform;
        Picture(drone.mouthHatch.gameObject, "mouth_hatch", 120, 60);
        drone.mouthHatch.GetComponent<BossPart>().linkedBoss = drone;
        // Five rocket holes sit 0.8 apart, at x -1.6, -0.8, 0, 0.8 and 1.6, with y -1.
        drone.rocketHoles = Enumerable.Range(0, 5).Select(i =>
        {
            var hole = Obj("rocket_hole" + (i + 1), boss.transform).transform;
            hole.localPosition = new Vector3(-1.6f + 0.8f * i, -1f, 0);
            return hole;
        }).ToArray();
        drone.evildroneRocketPrefab = EnemyRocket();
        foreach (var side in new[] { "Left", "Right" })
        {
            var hook = Obj("Hook" + side, boss.transform, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(EvildroneHookSound));
            // The hooks hang 1.5 to each side and 0.8 below the boss's centre.
            hook.transform.localPosition = new Vector3(side == "Left" ? -1.5f : 1.5f, -0.8f, 0);
            Picture(hook, "hook", 80, 80);
            hook.GetComponent<PolygonCollider2D>().isTrigger = true;
            hook.GetComponent<PolygonCollider2D>().size = new Vector2(1.6f, 1f);
            // Each chain runs from the boss to its hook.
            var chain = Obj("chain_" + side.ToLower(), boss.transform, typeof(LineRenderer), typeof(Trace)).GetComponent<Trace>();
            chain.partA = boss.transform;
            chain.partB = hook.transform;
        }
        drone.hiSound = Sound("evildrone_hi", 2f);
        drone.mouthSound = Sound("evildrone_mouth", 1f);
        drone.hitSound = Sound("evildrone_hit", 0.5f);
        drone.hookInitSound = Sound("evildrone_hook_init", 0.5f);
        drone.alarmSound = Sound("evildrone_alarm", 1f);
        drone.laughSounds = new[] { Sound("evildrone_laugh1", 1f), Sound("evildrone_laugh2", 1f) };
        drone.hookSounds = new[] { Sound("evildrone_hook1", 0.5f), Sound("evildrone_hook2", 0.5f) };
        drone.hitPhrases = new[] { "Ouch!", "That hurts!", "You will pay for this!" };
        drone.playerHitPhrases = new[] { "Ha-ha!", "Gotcha!", "Too slow!" };
        return Prefab(boss);
    }

    static GameObject EnemyRocket()
    {
        var rocket = Obj("evildrone_rocket", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(EnemyBullet));
        // Boss rockets carry the "cannon" tag and use layer 16.
        rocket.tag = "cannon";
        rocket.layer = 16;
        Picture(rocket, "evildrone_rocket", 30, 60);
        Obj("smoke", rocket.transform, typeof(ParticleSystem));
        return Prefab(rocket);
    }

    static GameObject PhraseCloud()
    {
        var cloud = Obj("phrase_cloud", null, typeof(SpriteRenderer), typeof(Animator), typeof(UIPhraseCloud));
        Picture(cloud, "phrase_cloud", 200, 120);
        Obj("text", cloud.transform, typeof(TextMesh));
        return Prefab(cloud);
    }

    static GameObject Monkey()
    {
        var monkey = Obj("monkey", null, typeof(SpriteRenderer), typeof(AudioSource), typeof(Monkey));
        Picture(monkey, "monkey", 80, 80);
        monkey.GetComponent<AudioSource>().clip = Sound("jetpack", 2f);
        monkey.GetComponent<AudioSource>().playOnAwake = false;
        Obj("monkey_body", monkey.transform, typeof(Animator));
        var script = monkey.GetComponent<Monkey>();
        script.jetLeft = Obj("jet_left", monkey.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        script.jetRight = Obj("jet_right", monkey.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        script.monkeySound = Sound("monkey", 1f);
        script.jepackSound = Sound("jetpack", 2f);
        Set(script, "suicideAnimation", Animation("monkey_suicide", 1f));
        return Prefab(monkey);
    }

    static GameObject FriendShip()
    {
        var ship = UI("friend_ship", null, typeof(Image), typeof(FriendShip));
        UI("avatar", ship.transform, typeof(Image));
        UI("name", ship.transform, typeof(Text));
        return Prefab(ship);
    }

    // ------------------------------------------------------------ pause, revive

    static GameObject PauseMenu(GameMechanics mechanics)
    {
        var menu = UI("pause_menu", null, typeof(Image), typeof(UIPause));
        menu.tag = "gui_menu";
        var pause = menu.GetComponent<UIPause>();
        UI("head", menu.transform, typeof(Image)).tag = "gui_menuHeadImage";
        Set(pause, "UIScore", Label(menu.transform, "distance", ""));
        Set(pause, "UICoins", Label(menu.transform, "coins", ""));
        Set(pause, "UIBestScore", Label(menu.transform, "best", ""));
        var resume = Button(menu.transform, "btn_Resume", "RESUME", mechanics, "game_UnPause", false);
        var exit = Button(menu.transform, "btn_Exit", "EXIT", pause, "ShowConfirmExitWindow");
        // Both buttons carry the "menu_button" tag.
        resume.gameObject.tag = exit.gameObject.tag = "menu_button";
        // The sound and music toggles are built the same way: the button calls the pause method,
        // also flips its ToggleButton, and the pause menu keeps the look in the named field.
        foreach (var (name, label, method, field) in new[] { ("toggle_sounds", "Sound", "ToggleSounds", "UIToggleSounds"), ("toggle_music", "Music", "ToggleMusic", "UIToggleMusic") })
        {
            var toggle = Button(menu.transform, name, label, pause, method);
            var look = toggle.gameObject.AddComponent<ToggleButton>();
            Wire(toggle, look, "Toggle", false);
            Set(pause, field, look);
        }
        var tutorial = UI("tutorial", menu.transform, typeof(UITutorial)).GetComponent<UITutorial>();
        Set(tutorial, "ControlTypeImage", UI("control_type", tutorial.transform, typeof(Image)).GetComponent<Image>());
        tutorial.tapSprite = Art("tutorial_tap");
        tutorial.rotateSprite = Art("tutorial_rotate");
        tutorial.dragSprite = Art("tutorial_drag");

        var confirm = UI("window_confirm_exit", null, typeof(Image), typeof(UIConfirmExit));
        Label(confirm.transform, "question", "Leave the run? Its coins are lost.");
        // YES calls UIOpenGarage and NO calls SetActive with false on the window.
        Button(confirm.transform, "btn_ExitYes", "YES", confirm.GetComponent<UIConfirmExit>(), "UIOpenGarage");
        Button(confirm.transform, "btn_ExitNo", "NO", confirm, "SetActive", false);
        // The pause menu holds the confirm window as a prefab.
        pause.UIConfirmExitPrefab = Prefab(confirm);
        return Prefab(menu);
    }

    static GameObject ReviveWindow()
    {
        var root = Popup("window_revive", out var popup, out var window);
        // The tag goes on the popup, not on the root returned by Popup.
        popup.tag = "gui_menu";
        var revive = popup.AddComponent<ReviveButton>();
        Audio(popup, null);
        revive.ReviveSound = Sound("revive_offer", 6f);
        Label(window, "title", "Watch a video to fly on?");
        var bar = UI("bar", window).transform;
        // The revive bar is made of eight bits, bar_bit1 to bar_bit8.
        revive.BarBits = Enumerable.Range(1, 8).Select(i => UI("bar_bit" + i, bar, typeof(Image))).ToArray();
        Button(window, "btn_Revive", "REVIVE", revive, "ReviveActivate");
        Button(window, "btn_Close", "NO, THANKS", popup.GetComponent<PopupWindow>(), "CloseWindow");
        return Prefab(root);
    }
}
