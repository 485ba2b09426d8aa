/*
 * Counts qualifying rocket hits on objects tagged asteroid or asteroid_large, adding one per hit
 * to the shared saved int and setting Progress against a goal of 15. The handler stays subscribed
 * for every hit until OnDestroy removes it.
 */
using UnityEngine;
using System.Collections;
using System;

public class Mission12 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 15;
        Rocket.OnEnemyHit += MissionAction;
        yield return null;
    }

    void OnDestroy()
    {
        Rocket.OnEnemyHit -= MissionAction;
    }


    protected void MissionAction(GameObject target)
    {
        if (target.tag == "asteroid" || target.tag == "asteroid_large")
        {
            // Only a layer 10 asteroid counts.
            if (target.layer == 10 && !isCompleted)
            {
                var currentProgress = LoadDataInt();
                missionCurrentValue = currentProgress + 1;
                SaveDataInt((int)missionCurrentValue);
                Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
            }
        }
    }
}
