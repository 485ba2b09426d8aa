/*
 * Counts rocket hits on objects tagged asteroid or asteroid_large on layer 8, adding one to the
 * saved int per hit. Progress is set from the count against a goal of 20, and the handler stays
 * subscribed until OnDestroy removes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Mission10 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 20;
        Rocket.OnEnemyHit += MissionAction;
        yield return null;
    }

    void OnDestroy()
    {
        Rocket.OnEnemyHit -= MissionAction;
    }


    protected void MissionAction(GameObject target)
    {
        if(target.tag == "asteroid" || target.tag == "asteroid_large")
        {
            if (target.layer == 8 && !isCompleted)
            {
                var currentProgress = LoadDataInt();
                missionCurrentValue = currentProgress + 1;
                SaveDataInt((int)missionCurrentValue);
                Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
            }
        }
    }
}
