/*
 * Counts friend invites toward a goal of 50, adding each event's amount to the stored total and
 * setting Progress as a percentage.
 */
using UnityEngine;
using System.Collections;

using System;

/// <summary>
/// Mission for mission invite of 50 people
/// </summary>
public class Mission19 : Mission
{
	protected override IEnumerator MainRoutine()
	{
		missionGoalValue = 50;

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
            // stored 40 plus amount 5 saves 45 of 50.
            StoreController.OnFriendInvited -= MissionAction;
            int currentStoreResult = LoadDataInt();

            missionCurrentValue = currentStoreResult + amount;
            SaveDataInt((int)missionCurrentValue);
            Progress = GameExtensions.GetPercentage(missionCurrentValue, missionGoalValue);

		}
	}
}
