/*
 * Counts nuclear bomb activations toward a goal of 50, adding one to the stored total and updating
 * Progress.
 */
using UnityEngine;
using System.Collections;

using System;

/// <summary>
/// Mission for activating 50 nuclear bombs
/// </summary>
public class Mission22 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 50;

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
            // Unsubscribes before the type check, so any other bonus type ends counting for this
            // run and adds nothing.
            BonusItem.OnBonusActivate -= MissionAction;

            if (type == BonusItem.bonusItemType.nuclearBomb)
            {
                int currentStoreResult = LoadDataInt();

                missionCurrentValue = currentStoreResult + 1;

                SaveDataInt((int)missionCurrentValue);
                Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);

            }

        }
    }
}
