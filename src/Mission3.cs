/*
 * Counts started games toward a goal of 25, adding one to the stored total on a game start.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Mission for getting some sort of reward or bonus item.
/// Mission 3: Play 25 games
/// </summary>
public class Mission3 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 25;

        GameMechanics.OnGameStart += MissionAction;

        yield return null;
    }

    void OnDestroy()
    {
        GameMechanics.OnGameStart -= MissionAction;
    }

    protected void MissionAction()
    {
        if (!isCompleted)
        {
            // Unsubscribes on the first game start, so one MainRoutine run adds at most one game.
            GameMechanics.OnGameStart -= MissionAction;

            int currentStoreResult = LoadDataInt();

            missionCurrentValue = currentStoreResult + 1;
            SaveDataInt((int)missionCurrentValue);
			Progress = GameExtensions.GetPercentage(missionCurrentValue,missionGoalValue);

        }
    }
}
