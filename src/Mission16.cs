/*
 * Counts spawns reported as type "cow", adding one to the saved int and setting Progress against a
 * goal of 25. After the first counted spawn the handler unsubscribes, so each instance counts at
 * most one.
 */
using UnityEngine;
using System.Collections;
using System;

public class Mission16 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 25;
        Satellite.OnSputnikSpawn += MissionAction;
        yield return null;
    }

    void OnDestroy()
    {
        Satellite.OnSputnikSpawn -= MissionAction;
    }

    protected void MissionAction(string type)
    {
        if (!isCompleted && type == "cow")
        {
            Satellite.OnSputnikSpawn -= MissionAction;
            var currentProgress = LoadDataInt();
            missionCurrentValue = currentProgress + 1;
            SaveDataInt((int)missionCurrentValue);
            Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
        }
    }
}
