using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Mission for getting reward or some sort of bonus item.
/// Mission 4: Visit Dwarf Planet
/// </summary>
public class Mission4 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 1;
        // Only the first fade after MainRoutine is examined, because the handler unsubscribes
        // itself before checking the theme.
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

            Debug.LogWarning("Layer: " + e.CurrentTheme.AsteroidsPrefabs[0].layer);
            //If the current theme's layer is set to 9 (that is Dwarf Planet)...
            if (e.CurrentTheme.AsteroidsPrefabs[0].layer == 9)
            {
                int currentStoreResult = LoadDataInt();

                missionCurrentValue = currentStoreResult + 1;
            }

            SaveDataInt((int)missionCurrentValue);

			Progress = GameExtensions.GetPercentage(missionCurrentValue,missionGoalValue);

        }
    }
}
