/*
 * Needs 10 Asteroid.OnAsteroidHit events within one game. The count lives only in
 * missionCurrentValue, not in saved data, and a game end resets it and Progress to zero unless the
 * mission is already complete.
 */
using UnityEngine;
using System.Collections;
using System;

public class Mission15 : Mission
{
    protected override IEnumerator MainRoutine()
    {
        missionGoalValue = 10;
        Asteroid.OnAsteroidHit += MissionAction;
        GameMechanics.OnGameEnd += DieAction;
        yield return null;
    }

    void OnDestroy()
    {
        Asteroid.OnAsteroidHit -= MissionAction;
        GameMechanics.OnGameEnd -= DieAction;
    }

    protected void DieAction()
    {

        // Unsubscribes first, so only the first game end per instance resets the count.
        GameMechanics.OnGameEnd -= DieAction;
        if (!isCompleted)
        {
            missionCurrentValue = 0;
            Progress = 0;
        }
    }

    protected void MissionAction()
    {
        if (!isCompleted)
        {
            missionCurrentValue++;
            Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
        }
    }
}
