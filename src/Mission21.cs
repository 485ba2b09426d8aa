/*
 * Counts coin pickups toward a goal of 100 by adding one to the stored total each time a coin
 * bonus activates.
 */
using UnityEngine;
using System.Collections;

using System;

/// <summary>
/// Mission for collecting 100 coins
/// </summary>
public class Mission21 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 100;

        BonusItem.OnBonusActivate += MissionAction;

        yield return null;
    }

    void OnDestroy()
    {
        BonusItem.OnBonusActivate -= MissionAction;
    }

    protected void MissionAction(BonusItem.bonusItemType type)
    {
        if (!isCompleted)
        {
            // Unsubscribes before checking the type, so a non-coin bonus ends counting for this
            // run without adding anything.
            BonusItem.OnBonusActivate -= MissionAction;


            if (type == BonusItem.bonusItemType.coin)
            {
                int currentStoreResult = LoadDataInt();

                missionCurrentValue = currentStoreResult + 1;

                SaveDataInt((int)missionCurrentValue);
                Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);

            }

        }
    }
}
