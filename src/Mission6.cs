/*
 * Counts coin pickups in the saved int toward a goal of 200 and sets Progress from the count. The
 * handler unsubscribes after the first counted pickup, so each instance counts at most one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Mission6 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 200;
        Coin.OnPointPickup += MissionAction;
        yield return null;
    }

    void OnDestroy()
    {
        Coin.OnPointPickup -= MissionAction;
    }

    protected void MissionAction()
    {
        if (!isCompleted)
        {
            Coin.OnPointPickup -= MissionAction;
            var currentProgress = LoadDataInt();
            missionCurrentValue = currentProgress + 1;
            SaveDataInt((int)missionCurrentValue);
            Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
        }
    }
}
