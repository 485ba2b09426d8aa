using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>The numbers behind the screen: the player's coins and ship, and a run's score and ship.</summary>
public static class Report
{
    public static string State()
    {
        var sb = new StringBuilder();
        // Player-wide numbers come from PlayerPrefs and the coin balance, so this line prints in
        // any scene.
        sb.AppendLine("scene " + Session.Scene + ", time x" + Time.timeScale.ToString("0.##") + ", coins " + StoreAsset.COINS_CURRENCY.GetBalance() +
            ", ship " + PlayerPrefs.GetInt("shipType") + ", best " + PlayerPrefs.GetInt("bestscore") + ", launches " + PlayerPrefs.GetInt("gamelaunchescounter"));
        // Only goods in the power-ups category are listed, each with its amount.
        var powerups = new StoreAsset().GetGoods().Where(g => StoreAsset.PowerUps_Category.GoodItemIds.Contains(g.ItemId))
            .Select(g => g.Name + " " + GameExtensions.GetPowerUpItemAmount(g.ItemId));
        sb.AppendLine("power-ups: " + string.Join(", ", powerups));
        // The music source is taken from the MusicController if there is one, else from the main
        // camera. With neither, the line is left out.
        var music = (MusicController.instance ? MusicController.instance.gameObject : Camera.main ? Camera.main.gameObject : null)?.GetComponent<AudioSource>();
        if (music != null)
            sb.AppendLine("music " + music.clip?.name + (music.isPlaying ? " playing" : " not playing") + ", satellites " + Object.FindObjectsOfType<Satellite>().Length);
        var run = GameMechanics.instance;
        var ship = PlayerController.instance;
        // The run line needs both the run and the ship, so it appears only while both exist.
        if (run != null && ship != null)
            sb.AppendLine("run: score " + run.game_PlayerScore.ToString("0") + ", coins caught " + run.game_PlayerPoints + ", ship " + ship.ShipType +
                " HP " + ship.HP.ToString("0.##") + "/" + ship.BaseHP.ToString("0.##") + (ship.isAlive ? "" : " (dead)") + (ship.isInvlunerable ? " (invulnerable)" : "") +
                " at x " + ship.transform.position.x.ToString("0.00") + ", theme " + AsteroidThemeManager.GetCurrentTheme?.name +
                (GameMechanics.isBossFight ? ", boss fight" : "") + (run.paused ? ", paused" : "") + (run.game_isGameover == 1 ? ", game over" : ""));
        // The counts by tag include only active objects.
        if (run != null)
            sb.AppendLine("on screen: " + string.Join(", ", new[] { "asteroid", "asteroid_large", "point", "blackHole", "boss", "cannon" }
                .Select(tag => tag + " " + GameObject.FindGameObjectsWithTag(tag).Length)) + ", bonus " + Object.FindObjectsOfType<BonusItem>().Length +
                ", scrap " + Object.FindObjectsOfType<ScrapMetal>().Length + ", harmless " + Object.FindObjectsOfType<AsteroidHarmless>().Length);
        var missions = Object.FindObjectOfType<MissionController>();
        // Printed only while a mission is active.
        if (missions != null && missions.ActiveMission != null)
        {
            var m = missions.ActiveMission;
            sb.AppendLine("mission " + m.GetFieldData(Mission.MissionDataFields.id) + ": " + m.GetFieldData(Mission.MissionDataFields.description) + ", " + m.LoadProgress() + "%");
        }
        return sb.ToString();
    }
}
