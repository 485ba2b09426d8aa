/*
 * Adds the player's score at each game end to the saved float total, and sets Progress from that
 * total against a goal of 10000 until the mission is completed. The handler unsubscribes on its
 * first counted run, so at most one game end counts per instance.
 */
using UnityEngine;
using System.Collections;
using System;

public class Mission2 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 10000;
        GameMechanics.OnGameEnd += MissionAction;
        yield return null;
    }

    void OnDestroy()
    {
        GameMechanics.OnGameEnd -= MissionAction;
    }

    protected void MissionAction()
    {
        if (!isCompleted)
        {
            GameMechanics.OnGameEnd -= MissionAction;
            var currentProgress = LoadDataFloat();
            missionCurrentValue = currentProgress + GameExtensions.GetPlayerScore(false);
            SaveDataFloat(missionCurrentValue);
            Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
        }
    }
}
