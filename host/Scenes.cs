/*
 * Builds each scene's objects when the engine asks for that scene number. Register stores the
 * three builder methods in Engine.scenes, and each builder creates objects, fills their serialized
 * fields and wires button clicks to target components by method name. The main menu is built
 * bottom up: popups, the garage and the satellites become prefabs first and go into
 * GameStartManager fields, and only then is the menu prefab instantiated. Every popup follows one
 * pattern from Popup, which returns the prefab root plus the popup object and window transform
 * that the contents attach to. Private fields, including those of a non-public nested holder in
 * OptionsController, are filled by name through Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The game's scenes, built in code as the Unity editor would have saved them: scene 0 (the
/// loading screen), scene 1 (the main menu) and scene 2 (a run, in RunScene.cs), with their
/// prefabs, serialized fields, tags and the buttons' wiring. Art is blank placeholders.
/// </summary>
static partial class Scenes
{
    /// <summary>
    /// Must run before any scene loads. The keys are the scene numbers that Engine.LoadScene
    /// receives, and the garage's START and HOME buttons pass 2 and 1 as click arguments.
    /// </summary>
    public static void Register()
    {
        Engine.scenes[0] = Loading;
        Engine.scenes[1] = Menu;
        Engine.scenes[2] = Run;
    }

    static void Loading()
    {
        // InitScreenController gets no settings. Only the loading screen gets a field: a blank
        // 1080 by 1920 texture, the same size as the menu background bg1.
        Obj("InitScreen", null, typeof(InitScreenController));
        var loading = Obj("LoadingScreen", null, typeof(LoadingScreen)).GetComponent<LoadingScreen>();
        loading.loadingTexture = new Texture2D(1080, 1920) { name = "loading" };
    }

    static void Menu()
    {
        Canvas();
        Picture(Obj("bg1", null), "bg1", 1080, 1920);
        Extensions();
        // The Facebook connect popup is built once, and the same prefab goes to both FBHolder and
        // GameStartManager.
        var fbConnect = FacebookConnectWindow();
        var facebook = Add<FBHolder>("FBHolder", null);
        facebook.LoginWindowPrefab = fbConnect;

        // GameStartManager lives on the camera next to the looping menu music. Every window the
        // menu can open is reached through this component's fields.
        var camera = MainCamera(typeof(GameStartManager));
        Audio(camera, Sound("menu_music", 120f), loop: true);
        var manager = camera.GetComponent<GameStartManager>();
        manager.socialSprite_ON = Art("social_on");
        manager.socialSprite_OFF = Art("social_off");
        manager.WindowStorePrefab = Garage();
        manager.windowFBConnectPrefab = fbConnect;
        manager.IntroStoryPrefab = IntroStory();
        manager.arrayOfSputniks = Satellites();
        // OptionsWindow and ExitWindow must exist before the menu prefab, because its buttons pass
        // them as click arguments. ExitWindow also takes the manager so that its YES button can
        // call ExitGame.
        manager.mainMenu = MenuPrefab(OptionsWindow(), ExitWindow(manager), facebook);
        // Only the menu is placed in the scene. The other prefabs stay as templates in the
        // manager's fields.
        UnityEngine.Object.Instantiate(manager.mainMenu);

        // Missions comes last and adds its own MissionController root object.
        Missions();
    }

    // ------------------------------------------------------------ shared by the scenes

    static GameObject Canvas()
    {
        // The overlay starts at alpha 0, so it covers nothing at first. Session.OnScreen treats
        // any graphic at or below alpha 0.01 as hidden, so this overlay and its children stay out
        // of the screen listing until its alpha rises.
        var canvas = UI("Canvas", null);
        canvas.tag = "Canvas";
        UI("FlashScreen", canvas.transform, typeof(Image), typeof(FlashScreen)).GetComponent<Image>().color = new Color(0, 0, 0, 0);
        return canvas;
    }

    static GameObject MainCamera(params Type[] components)
    {
        // Camera is always the first component, followed by the extra types in the order given. A
        // z of -10 places the camera in front of objects at z 0.
        var camera = Obj("Main Camera", null, new[] { typeof(Camera) }.Concat(components).ToArray());
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    static GameExtensions Extensions()
    {
        // A single GameExtensions object carries the two shared click sounds.
        var extensions = Add<GameExtensions>("GameExtensions", null);
        extensions.ClickSound = Sound("click", 0.2f);
        extensions.ItemSelectedClickSound = Sound("item_selected", 0.2f);
        return extensions;
    }

    static GameObject[] Satellites() => new[] { "sputnik", "cow", "astronaut" }.Select(kind =>
    {
        // Each kind names the object, its 60 by 60 picture and its sound. For example, "cow" gives
        // an object cow with picture cow and sound cow_sound. The manager receives the three
        // prefabs in the order listed.
        var satellite = Obj(kind, null, typeof(SpriteRenderer), typeof(Satellite));
        Picture(satellite, kind, 60, 60);
        satellite.GetComponent<Satellite>().objectSound = Sound(kind + "_sound", 1f);
        return Prefab(satellite);
    }).ToArray();

    // ------------------------------------------------------------ main menu

    static GameObject MenuPrefab(GameObject options, GameObject exitWindow, FBHolder facebook)
    {
        // One root carries both MainMenu, which stores button references, and mainMenuButtons,
        // which receives most clicks. The facebook_connected sound is attached to that same root.
        var root = UI("main_menu", null, typeof(MainMenu), typeof(mainMenuButtons));
        Audio(root, Sound("facebook_connected", 1f));
        var menu = root.GetComponent<MainMenu>();
        var buttons = root.GetComponent<mainMenuButtons>();
        buttons.exitWindowPref = exitWindow;

        // The four main buttons share this helper. Each gets the menu_button tag and a
        // MenuButtonSlide animator, and their y positions step down by 180, from 400 for PLAY to
        // -140 for ACHIEVEMENTS.
        Button Fading(string name, string label, float y, string method, GameObject argument)
        {
            var b = Button(root.transform, name, label);
            Wire(b, buttons, method, argument);
            Place(b, 0, y, 500, 140);
            b.gameObject.tag = "menu_button";
            b.gameObject.AddComponent<Animator>().controller = new MenuButtonSlide();
            return b;
        }

        // PLAY hands Button_Play a separate empty prefab that is also named btn_Play.
        menu.button_play = Fading("btn_Play", "PLAY", 400, "Button_Play", Prefab(Obj("btn_Play", null))).gameObject;
        menu.button_options = Fading("btn_Options", "OPTIONS", 220, "Button_Options", options).gameObject;
        // Leaderboards and achievements pass null as their click argument.
        menu.button_leaderboards = Fading("btn_Leaderboards", "LEADERBOARDS", 40, "Button_Leaderboards", null).gameObject;
        menu.button_achievements = Fading("btn_Achievements", "ACHIEVEMENTS", -140, "Button_Achievements", null).gameObject;
        Place(Button(root.transform, "btn_Missions", "MISSIONS", buttons, "Button_Mission"), 0, -320, 400, 120);
        // Of the row at y -700, only the Google Play button is kept in a MainMenu field. The two
        // Facebook buttons are wired but not stored.
        menu.button_GPG = Place(Button(root.transform, "socialButtonGP", "Google Play", menu, "ToggleGooglePlay"), -300, -700, 200, 120);
        Place(Button(root.transform, "socialButton", "Facebook", menu, "ToggleFacebook"), 0, -700, 200, 120);
        Place(Button(root.transform, "btn_Facebook", "Connect", menu, "FacebookButton"), 300, -700, 200, 120);
        // Share and Invite call the FBHolder passed in from Menu, which is the scene object and
        // not a prefab.
        Place(Button(root.transform, "btn_Share", "Share", facebook, "ShareWithFriends"), -300, -550, 200, 100);
        Place(Button(root.transform, "btn_Invite", "Invite", facebook, "InviteFriends"), 300, -550, 200, 100);
        Place(Button(root.transform, "btn_Ads", "ADS", buttons, "ShowAds"), -300, -850, 200, 100);

        // The rate dialog is reachable only as this button's click argument, since no field stores
        // it.
        Place(Button(root.transform, "btn_Rate", "RATE US", buttons, "Button_Rate", RateDialog()), 300, -850, 200, 100);
        return Prefab(root);
    }

    static GameObject RateDialog()
    {
        // Popup fills popup with the object that carries PopupWindow and takes the dialog's own
        // behaviour. It fills window with the transform under which labels and buttons go.
        var root = Popup("rate_dialog", out var popup, out var window);
        var rate = popup.AddComponent<UIRateDialog>();
        Label(window, "question", "Do you like the game? Rate it!");
        Button(window, "btn_RateYes", "RATE", rate, "RateYes");
        Button(window, "btn_RateNo", "NO, THANKS", rate, "RateNo");
        return Prefab(root);
    }

    static GameObject ExitWindow(GameStartManager manager)
    {
        var root = Popup("window_exit", out var popup, out var window);
        Label(window, "question", "Do you really want to exit?");
        Button(window, "btn_ExitYes", "YES", manager, "ExitGame");
        // NO closes through the popup's own PopupWindow rather than calling back into the manager.
        Button(window, "btn_ExitNo", "NO", popup.GetComponent<PopupWindow>(), "CloseWindow");
        return Prefab(root);
    }

    static GameObject FacebookConnectWindow()
    {
        var root = Popup("window_fb_connect", out var popup, out var window);
        var connect = popup.AddComponent<UIFacebookConnect>();
        Label(window, "message", "Connect to Facebook to play with your friends!");
        var button = Button(window, "btn_Connect", "Connect", connect, "Connect");
        // The connect button's child Text goes by name into the private buttonText field of
        // UIFacebookConnect.
        Set(connect, "buttonText", button.GetComponentInChildren<Text>());
        Button(window, "btn_Close", "CLOSE", popup.GetComponent<PopupWindow>(), "CloseWindow");
        return Prefab(root);
    }

    static GameObject IntroStory()
    {
        var root = UI("intro_story", null, typeof(Image), typeof(ComicsController));
        var comics = root.GetComponent<ComicsController>();
        comics.buttonFinalSprite = Art("comics_close");
        // Four frames are built, comics_frame1 to comics_frame4, each a 540 by 960 sprite with a
        // FrameShow animator and a caption.
        comics.frames = Enumerable.Range(1, 4).Select(i =>
        {
            var frame = UI("frame" + i, root.transform, typeof(Image), typeof(Animator));
            frame.GetComponent<Image>().sprite = Art("comics_frame" + i, 540, 960);
            frame.GetComponent<Animator>().controller = new FrameShow();
            Label(frame.transform, "caption", "Story, part " + i + " of 4");
            // Every graphic of a frame, its caption included, starts at alpha 0. The frames are
            // therefore invisible, and absent from Session's screen listing, until their alpha
            // rises above 0.01.
            foreach (var g in frame.GetComponentsInChildren<Graphic>()) g.color = new Color(1, 1, 1, 0);
            return frame;
        }).ToArray();
        // NEXT is kept in UIComicsButton, and buttonFinalSprite above is the comics_close sprite.
        comics.UIComicsButton = Place(Button(root.transform, "btn_Comics", "NEXT", comics, "ButtonProceedComics"), 400, -850, 200, 120);
        return Prefab(root);
    }

    static GameObject OptionsWindow()
    {
        var root = UI("options_menu", null, typeof(Image), typeof(OptionsController));
        root.tag = "options";
        var options = root.GetComponent<OptionsController>();
        Label(root.transform, "title", "OPTIONS");
        Button Toggle(string name, string label, string method)
        {
            // Each toggle calls its OptionsController method and also carries a ToggleButton,
            // whose isOn Session.Screen prints as on or off.
            var b = Button(root.transform, name, label, options, method);
            b.gameObject.AddComponent<ToggleButton>();
            return b;
        }
        // UIFields is a non-public nested type. It is found by name and created with nonPublic set
        // to true, then its fields are filled one by one, and only then is it stored in _UIFields.
        var fieldsType = typeof(OptionsController).GetNestedType("UIFields", System.Reflection.BindingFlags.NonPublic);
        var fields = Activator.CreateInstance(fieldsType, true);
        Set(fields, "ToggleSound", Toggle("toggle_sound", "Sound", "toggleSound"));
        Set(fields, "ToggleMusic", Toggle("toggle_music", "Music", "toggleMusic"));
        Set(fields, "ToggleVibration", Toggle("toggle_vibration", "Vibration", "toggleVibration"));
        var controls = new[]
        {
            Button(root.transform, "btn_ControlTap", "Tap", options, "SetControlTap"),
            Button(root.transform, "btn_ControlDrag", "Drag", options, "SetControlDrag"),
            Button(root.transform, "btn_ControlRotate", "Tilt", options, "SetControlRotate"),
        };
        // Each control button's click list also leaves it not pickable and the other two pickable.
        foreach (var button in controls)
            foreach (var other in controls) Wire(button, other, "set_interactable", other != button);
        // Index 0, 1 and 2 are Tap, Drag and Tilt. For example, after a tap on Drag, Tap and Tilt
        // are interactable and Drag is not.
        Set(fields, "ButtonControlTap", controls[0]);
        Set(fields, "ButtonControlDrag", controls[1]);
        Set(fields, "ButtonControlRotate", controls[2]);
        var slider = UI("slider_sensitivity", root.transform, typeof(Image), typeof(Slider)).GetComponent<Slider>();
        // The slider starts at 4. Each change calls setSensitivity through a persistent listener,
        // which is stored with the prefab like the buttons' wiring.
        slider.value = 4;
        slider.onValueChanged.AddPersistentListener(options, "setSensitivity");
        Set(fields, "SliderSensitivity", slider);
        Set(options, "_UIFields", fields);
        Button(root.transform, "btn_ShowStory", "Show story", options, "ShowComics");
        Button(root.transform, "btn_Back", "BACK", options, "BackButtonClick");
        return Prefab(root);
    }

    // ------------------------------------------------------------ garage and store

    internal static GameObject Garage()
    {
        // The shop and the stats panel are siblings under panels. ChangeLevel sits on the root so
        // that HOME can load scene 1.
        var root = UI("window_garage", null, typeof(GarageController), typeof(ChangeLevel));
        root.tag = "Garage";
        var garage = root.GetComponent<GarageController>();
        Audio(root, Sound("garage_slide", 0.3f));
        garage.windowPowerupsPrefab = PowerupsWindow();
        var panels = UI("panels", root.transform);

        var shop = UI("garage", panels.transform, typeof(Image)).transform;
        var categories = UI("categories", shop, typeof(CategoryController)).GetComponent<CategoryController>();
        categories.CategoryItemPrefab = CategoryButton();
        var store = UI("store", shop, typeof(StoreController)).GetComponent<StoreController>();
        store.storeFrameItemPrefab = StoreCard();
        Button(shop, "btn_Left", "<", store, "MoveItemLeft");
        Button(shop, "btn_Right", ">", store, "MoveItemRight");
        // The Buy button is made without a target because its ButtonBuy must be added to it first,
        // and only then can the click be wired to it.
        var buy = Button(shop, "btn_Buy", "Buy", null);
        var buyButton = buy.gameObject.AddComponent<ButtonBuy>();
        Wire(buy, buyButton, "Buy");
        Audio(buy.gameObject, Sound("purchase", 0.5f));
        buyButton.ButtonIdleSprite = Art("buy");
        buyButton.ButtonPressedSprite = Art("buy_pressed");
        buyButton.ButtonUseSprite = Art("use");
        buyButton.ButtonUsePressedSprite = Art("use_pressed");
        // The disabled state uses the sprite named active.
        buyButton.ButtonDisabledSprite = Art("active");
        var coins = UI("coins", shop, typeof(Text), typeof(PlayerCoinsAmount));
        Audio(coins, Sound("coin_tick", 0.1f));
        // START sends 2 to ButtonStart. STATS here and GARAGE on the stats panel both pass false.
        Button(shop, "btn_Start", "START", garage, "ButtonStart", 2);
        Button(shop, "btn_Home", "HOME", root.GetComponent<ChangeLevel>(), "LoadLevel", 1);
        Button(shop, "btn_Stats", "STATS", garage, "OpenStats", false);

        var stats = UI("stats", panels.transform, typeof(Image), typeof(StatsController));
        var statsRect = (RectTransform)stats.transform;
        // Anchors from -1 to 0 in x put the panel one full width to the left. With a 1080 wide
        // screen it spans x -1080 to 0, and since the right edge is not past 0, Session.OnScreen
        // leaves it out.
        statsRect.anchorMin = new Vector2(-1, 0);
        statsRect.anchorMax = new Vector2(0, 1);
        Audio(stats, Sound("count_tick", 0.05f));
        var statsController = stats.GetComponent<StatsController>();
        // The labels start at zero text and are stored as GameObjects, not as Text.
        statsController.label_Distance = Label(stats.transform, "distance", "Distance: 0").gameObject;
        statsController.label_Points = Label(stats.transform, "points", "Coins: 0").gameObject;
        statsController.label_BestDistance = Label(stats.transform, "best", "Best: 0").gameObject;
        Button(stats.transform, "btn_Garage", "GARAGE", garage, "OpenGarage", false);
        return Prefab(root);
    }

    static GameObject CategoryButton()
    {
        // The card's Button is wired to the card's own CategoryItem. A clone instantiated from
        // this prefab therefore calls its own item, because Unity remaps references inside an
        // instantiated object.
        var item = UI("category", null, typeof(Image), typeof(Button), typeof(CategoryItem));
        Wire(item.GetComponent<Button>(), item.GetComponent<CategoryItem>(), "SetSelectedCategory");
        UI("icon", item.transform, typeof(Image));
        var frame = UI("count_frame", item.transform, typeof(Image));
        UI("count", frame.transform, typeof(Text));
        return Prefab(item);
    }

    static GameObject StoreCard()
    {
        // StoreItem gets no fields set here. The card only supplies picture, name and description
        // children.
        var card = UI("store_item", null, typeof(StoreItem));
        UI("picture", card.transform, typeof(Image));
        UI("name", card.transform, typeof(Text));
        UI("description", card.transform, typeof(Text));
        return Prefab(card);
    }

    static GameObject PowerupsWindow()
    {
        var root = Popup("window_powerups", out var popup, out var window);
        // The window's one button opens the power-ups page through UIPowerupsWindow.
        var powerups = popup.AddComponent<UIPowerupsWindow>();
        Label(window, "message", "Power-ups make your runs easier. Have a look!");
        Button(window, "btn_PowerUps", "POWER-UPS", powerups, "OpenPowerUpsPage");
        return Prefab(root);
    }

    // ------------------------------------------------------------ daily missions

    static string[][] missionData =
    {
        new[] { "1", "Fly a total distance of 5000", "distance", "low" },
        new[] { "2", "Fly a total distance of 10000", "distance", "medium" },
        new[] { "3", "Play 25 games", "use", "low" },
        new[] { "4", "Visit the Dwarf Planet", "discover", "medium" },
        new[] { "5", "Visit planet S0103", "discover", "high" },
        new[] { "6", "Collect 200 coins", "collect", "low" },
        new[] { "7", "Collect 400 coins", "collect", "medium" },
        new[] { "8", "Collect 600 coins", "collect", "high" },
        new[] { "9", "Collect 250 pieces of scrap metal", "collect", "medium" },
        new[] { "10", "Destroy 20 asteroids with rockets", "destroy", "low" },
        new[] { "11", "Destroy 15 Dwarf Planet asteroids with rockets", "destroy", "medium" },
        new[] { "12", "Destroy 15 S0103 asteroids with rockets", "destroy", "high" },
        new[] { "13", "Destroy an enemy", "kill", "high" },
        new[] { "14", "Hit 250 harmless asteroids", "danger", "low" },
        new[] { "15", "Get hit by 10 asteroids in one run", "crash", "medium" },
        new[] { "16", "Spot 25 cows", "discover", "medium" },
        new[] { "17", "Spot 25 astronauts", "discover", "medium" },
        new[] { "18", "Invite 25 friends", "social", "medium" },
        new[] { "19", "Invite 50 friends", "social", "high" },
        new[] { "21", "Catch 100 coin bonuses", "collect", "high" },
        new[] { "22", "Use 50 nuclear bombs", "use", "high" },
    };

    static void Missions()
    {
        // The controller is a scene root of its own, holding the timer, the mission list and both
        // mission windows.
        var controller = Add<MissionController>("MissionController", null);
        controller.missionsTimer = new MissionsTimer(24, 0, 0);
        controller.MissionsList = missionData.Select(d =>
        {
            // The first entry of each row picks the component type by name from Mission's
            // assembly. Row "4", for example, looks up Mission4. The ids skip 20, so no Mission20
            // is built.
            var type = typeof(Mission).Assembly.GetType("Mission" + d[0]);
            var mission = (Mission)Obj("Mission" + d[0], null, type).GetComponent(type);
            Set(mission, "id", d[0]);
            Set(mission, "description", d[1]);
            // Enum.Parse is case sensitive, so the third and fourth entries must match
            // CategoryType and RewardTypes names exactly; for row 15 these are crash and medium.
            // An unknown name throws.
            Set(mission, "category", Enum.Parse(typeof(Mission.CategoryType), d[2]));
            Set(mission, "rewardType", Enum.Parse(typeof(Mission.RewardTypes), d[3]));
            // The list keeps missionData's order: 21 prefabs.
            return Prefab(mission.gameObject);
        }).ToList();
        controller.MissionWindowPrefab = MissionWindow();
        controller.MissionRewardWindowPrefab = MissionRewardWindow();
    }

    static GameObject MissionWindow()
    {
        var root = Popup("window_mission", out var popup, out var window);
        var ui = popup.AddComponent<UIMissionController>();
        // Reward sprites are ordered low, medium, high. The category sprites follow the order that
        // Enum.GetNames returns, one sprite named after each CategoryType value.
        popup.AddComponent<RewardTypeImageController>().GraphicTypes = new[] { Art("reward_low"), Art("reward_medium"), Art("reward_high") };
        ui.categoryImages = Enum.GetNames(typeof(Mission.CategoryType)).Select(n => Art(n)).ToList();
        // The labels start empty and go by name into private fields of UIMissionController.
        Set(ui, "missionHeaderLabel", Label(window, "header", ""));
        Set(ui, "blueprintImage", UI("blueprint", window, typeof(Image)).GetComponent<Image>());
        Set(ui, "descriptionLabel", Label(window, "description", ""));
        Set(ui, "timerLabel", Label(window, "timer", ""));
        Set(ui, "rewardTypeLabel", Label(window, "reward", ""));
        Set(ui, "rewardTypeImage", UI("reward_image", window, typeof(Image)).GetComponent<Image>());
        Set(ui, "progressLabel", Label(window, "progress", ""));
        var complete = UI("completed", window, typeof(Image));
        // The completed image starts at alpha 0, so it and its COMPLETED mark stay hidden until
        // its alpha is raised.
        complete.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Label(complete.transform, "mark", "COMPLETED");
        Set(ui, "completeImage", complete.GetComponent<Image>());
        Button(window, "btn_Close", "CLOSE", popup.GetComponent<PopupWindow>(), "CloseWindow");
        return Prefab(root);
    }

    static GameObject MissionRewardWindow()
    {
        var root = Popup("window_mission_reward", out var popup, out var window);
        var reward = popup.AddComponent<MissionRewardController>();
        // The reward sound is attached to MissionRewardController, along with the highlight image
        // and reward label set by name below.
        reward.rewardSound = Sound("reward", 1.5f);
        Label(window, "title", "Mission complete!");
        Set(reward, "HighlightImage", UI("highlight", window, typeof(Image)).GetComponent<Image>());
        Set(reward, "RewardLabel", Label(window, "reward", ""));
        Button(window, "btn_Close", "CLOSE", popup.GetComponent<PopupWindow>(), "CloseWindow");
        return Prefab(root);
    }
}
