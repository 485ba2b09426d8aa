using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Mission for getting some sort of reward or bonus item.
/// Mission 5: Visit Planet S0103
/// </summary>
public class Mission5 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 1;

        // Only the first finished fade is examined, because the handler unsubscribes itself on
        // entry.
        AsteroidThemeManager.OnFadeFinished += MissionAction;
        yield return null;
    }
    void OnDestroy()
    {
        AsteroidThemeManager.OnFadeFinished -= MissionAction;
    }

    protected void MissionAction(object source, AsteroidThemeEventArgs e)
    {
        if (!isCompleted)
        {
            AsteroidThemeManager.OnFadeFinished -= MissionAction;

            //If the current theme's layer is 10 (that is S0103)...
            if (e.CurrentTheme.AsteroidsPrefabs[0].layer == 10)
            {
                int currentStoreResult = LoadDataInt();

                missionCurrentValue = currentStoreResult + 1;
            }

            SaveDataInt((int)missionCurrentValue);
			Progress = GameExtensions.GetPercentage(missionCurrentValue,missionGoalValue);

        }
    }
}
