using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game for a test as a new start of the app on the phone: every static of the engine
/// stand-ins, the scripts and the host back to its first value, and empty PlayerPrefs unless the
/// test relaunches on the prefs of the last launch.
/// </summary>
static class Play
{
    public static void Launch(bool keepPrefs = false, bool declineSignIn = false)
    {
        // A relaunch in the same test: the launch before must not have thrown. The reset below
        // clears the engine's list of exceptions.
        if (keepPrefs) NothingThrew();
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        string saved = Path.GetTempFileName();
        if (keepPrefs) PlayerPrefs.Save(saved);
        foreach (var assembly in new[] { typeof(UnityEngine.Object).Assembly, typeof(GameMechanics).Assembly, typeof(Session).Assembly })
            Reset(assembly);
        if (keepPrefs) PlayerPrefs.Load(saved);
        File.Delete(saved);
        Engine.declineNextSignIn = declineSignIn;
        Session.Start();
        Session.Seconds(0.5f);
    }

    static void Reset(Assembly assembly)
    {
        var types = assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.FullName.Contains('<')).ToList();
        foreach (var t in types)
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        foreach (var t in types.Where(t => t.TypeInitializer != null))
        {
            // Invoking a type initializer through reflection does nothing once it has run; a call
            // in IL runs it again.
            var rerun = new DynamicMethod("rerun", null, null, t.Module, true);
            var il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            ((Action)rerun.CreateDelegate(typeof(Action)))();
        }
    }

    /// <summary>A second launch: the main menu, with the story seen and no garage.</summary>
    public static void Menu()
    {
        Launch();
        Launch(keepPrefs: true);
    }

    /// <summary>The menu's Play: the garage open on its ships, with these coins.</summary>
    public static void Garage(int coins = 0)
    {
        Menu();
        StoreAsset.COINS_CURRENCY.Give(coins);
        Session.Tap("btn_Play");
        Session.Seconds(1);
    }

    /// <summary>Steps the store's card right until it shows the item.</summary>
    public static void Card(Soomla.Store.VirtualItem item)
    {
        for (int i = 0; i < 10 && StoreItem.Instance.ActiveItem != item; i++)
        {
            Session.Tap("btn_Right");
            Session.Seconds(0.2f);
        }
        Assert.Same(item, StoreItem.Instance.ActiveItem);
    }

    /// <summary>The garage's start: a run with the ship in use, started some seconds ago.</summary>
    public static void Run(float seconds = 1.5f, int coins = 0, bool declineSignIn = false, Action arrange = null)
    {
        Launch();
        Launch(keepPrefs: true, declineSignIn: declineSignIn);
        StoreAsset.COINS_CURRENCY.Give(coins);
        arrange?.Invoke();
        Session.Tap("btn_Play");
        Session.Seconds(1);
        Session.Tap("btn_Start");
        Session.Seconds(seconds);
    }

    /// <summary>Exits the run from the pause and starts the next one from the garage.</summary>
    public static void ExitARun()
    {
        Session.Escape();
        Session.Tap("btn_Exit");
        Session.Tap("btn_ExitYes");
        Session.Seconds(1);
        Session.Tap("btn_Garage");
        Session.Seconds(1);
        Session.Tap("btn_Start");
        Session.Seconds(1.5f);
    }

    /// <summary>Drops one of the run's own prefabs just above the ship, so it falls onto it.</summary>
    public static GameObject DropOnShip(GameObject prefab, float height = 1.2f)
    {
        var ship = PlayerController.instance.transform.position;
        return GameStaticExtensions.Spawn(prefab, new Vector3(ship.x, ship.y + height, 0), Quaternion.identity);
    }

    /// <summary>The run's bonus item of that type (the spawner's drops, or its rocket and repair kits).</summary>
    public static GameObject Bonus(BonusItem.bonusItemType type)
    {
        var spawner = BonusSpawner.instance;
        return spawner.bonusItems.Concat(new[] { spawner.missileBonusItem, spawner.repairBonusItem })
            .First(b => b.GetComponent<BonusItem>().bonusType == type);
    }

    /// <summary>Steers with taps under the falling item until the ship has caught it.</summary>
    public static void Catch(GameObject item)
    {
        for (int i = 0; i < 600 && item && item.GetComponent<Collider2D>().enabled; i++)
        {
            float dx = item.transform.position.x - PlayerController.instance.transform.position.x;
            if (Math.Abs(dx) < 0.2f) Session.Frames(1);
            else Session.Touch(new Vector2(dx > 0 ? 900 : 180, 500), new Vector2(dx > 0 ? 900 : 180, 500), 2);
        }
        Assert.False(item && item.GetComponent<Collider2D>().enabled, "the ship did not catch " + item.name);
    }

    /// <summary>A big asteroid onto the ship: ship 1 dies of it.</summary>
    public static void Crash()
    {
        DropOnShip(AsteroidSpawner.instance.obstacles[2]);
        Session.Seconds(1);
    }

    /// <summary>The menu on a launch where this daily mission was saved today with this count.</summary>
    public static void Mission(string id, int count = 0, int progress = 0)
    {
        Launch();
        PlayerPrefs.SetString("ActiveMission", id);
        PlayerPrefs.SetString("ActiveMissionTimer", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("MissionDataInt", count);
        PlayerPrefs.SetInt("MissionProgress", progress);
        Launch(keepPrefs: true);
    }

    /// <summary>From the menu, the garage's start: a run without asteroids.</summary>
    public static void StartRun()
    {
        Session.Tap("btn_Play");
        Session.Seconds(1);
        Session.Tap("btn_Start");
        Session.Seconds(1.5f);
        AsteroidSpawner.instance.enabled = false;
    }

    public static bool Shows(string text) => Session.Screen().Contains(text);

    public static void NothingThrew() =>
        Assert.True(Engine.exceptions.Count == 0, "the game threw: " + Engine.exceptions.FirstOrDefault());
}

/// <summary>Tests of the game: a test whose game code threw fails.</summary>
public abstract class GameTests : IDisposable
{
    public void Dispose() => Play.NothingThrew();
}
