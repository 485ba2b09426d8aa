/*
 * Counts scrap-metal part pickups in the saved int toward a goal of 250 and sets Progress from the
 * count. The handler unsubscribes after the first counted pickup, so each instance counts at most
 * one.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Mission9 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 250;
        ScrapMetal.OnPartPickup += MissionAction;
        yield return null;
    }

    void OnDestroy()
    {
        ScrapMetal.OnPartPickup -= MissionAction;
    }

    protected void MissionAction()
    {
        if (!isCompleted)
        {
            ScrapMetal.OnPartPickup -= MissionAction;
            var currentProgress = LoadDataInt();
            missionCurrentValue = currentProgress + 1;
            SaveDataInt((int)missionCurrentValue);
            Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
        }
    }
}
