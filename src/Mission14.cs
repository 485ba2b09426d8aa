/*
 * Counts every AsteroidHarmless.OnAsteroidHit event while the mission is not completed. Each event
 * adds one to the shared saved int, and Progress is set from that count against a goal of 250.
 */
using UnityEngine;
using System.Collections;
using System;

public class Mission14 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 250;
        AsteroidHarmless.OnAsteroidHit += MissionAction;
        yield return null;
    }

    void OnDestroy()
    {
        AsteroidHarmless.OnAsteroidHit -= MissionAction;
    }

    protected void MissionAction()
    {
        if (!isCompleted)
        {
            var currentProgress = LoadDataInt();
            missionCurrentValue = currentProgress + 1;
            SaveDataInt((int)missionCurrentValue);
            Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
        }
    }
}
