using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>The numbers behind the screen: the player's coins and ship, and a run's score and ship.</summary>
static class Report
{
    public static string State()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene " + Session.Scene + ", time x" + Time.timeScale.ToString("0.##") + ", coins " + StoreAsset.COINS_CURRENCY.GetBalance() +
            ", ship " + PlayerPrefs.GetInt("shipType") + ", best " + PlayerPrefs.GetInt("bestscore") + ", launches " + PlayerPrefs.GetInt("gamelaunchescounter"));
        var powerups = new StoreAsset().GetGoods().Where(g => StoreAsset.PowerUps_Category.GoodItemIds.Contains(g.ItemId))
            .Select(g => g.Name + " " + GameExtensions.GetPowerUpItemAmount(g.ItemId));
        sb.AppendLine("power-ups: " + string.Join(", ", powerups));
        var missions = Object.FindObjectOfType<MissionController>();
        if (missions != null && missions.ActiveMission != null)
        {
            var m = missions.ActiveMission;
            sb.AppendLine("mission " + m.GetFieldData(Mission.MissionDataFields.id) + ": " + m.GetFieldData(Mission.MissionDataFields.description) + ", " + m.LoadProgress() + "%");
        }
        return sb.ToString();
    }
}
