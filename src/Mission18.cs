/*
 * Counts friend invites toward a goal of 25, adding each invite event's amount to the stored total
 * and setting Progress as a percentage of the goal.
 */
using UnityEngine;
using System.Collections;

using System;

/// <summary>
/// Mission for mission invite of 25 people
/// </summary>
public class Mission18 : Mission
{
	protected override IEnumerator MainRoutine()
	{
		missionGoalValue = 25;

        StoreController.OnFriendInvited += MissionAction;

		yield return null;
	}

	void OnDestroy()
	{
        StoreController.OnFriendInvited -= MissionAction;
	}

    protected void MissionAction(int amount)
	{
		if (!isCompleted)
		{
            // Unsubscribes on the first event, so one MainRoutine run records one event, e.g.
            // stored 20 plus amount 3 saves 23.
            StoreController.OnFriendInvited -= MissionAction;
            int currentStoreResult = LoadDataInt();

            missionCurrentValue = currentStoreResult + amount;

            SaveDataInt((int)missionCurrentValue);
            Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);
		}
	}
}
