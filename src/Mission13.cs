using UnityEngine;
using System.Collections;

/// <summary>
/// Mission for destroying any type of enemy.
/// Mission 13: Destroy Pirate Ship
/// </summary>
public class Mission13 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 1;

        // The handler removes itself on the first boss death, so one MainRoutine run counts at
        // most one kill.
        Boss.OnBossDie += MissionAction;

        yield return null;
    }

    void OnDestroy()
    {
        Boss.OnBossDie -= MissionAction;
    }

    protected void MissionAction()
    {
        if (!isCompleted)
        {
            Boss.OnBossDie -= MissionAction;

            int currentStoreResult = LoadDataInt();

            // Stored 0 becomes 1, which meets the goal of 1.
            missionCurrentValue = currentStoreResult + 1;
            SaveDataInt((int)missionCurrentValue);
			Progress = GameExtensions.GetPercentage(missionCurrentValue,missionGoalValue);
        }
    }
}
