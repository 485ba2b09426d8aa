/*
 * Spawns a ship for each Facebook friend who scores above 50, once the player's score comes within
 * 50 points of that friend's score. After a one-second delay it waits up to five seconds for
 * FBScore data and builds parallel lists of user IDs and avatars. It then drops zero scores and
 * checks every frame while IDs remain, removing each friend once its ship is made. Without a
 * Facebook login the component removes itself in Awake.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FBFriendShipsController : MonoBehaviour
{
    public static FBFriendShipsController Instance;

    private FBScore FBScore;
    public GameObject friendShipPrefab;


    List<string> availableIDs;
    List<FBAvatar> avatars;

    void Awake()
    {
        Instance = this;
        if (!FB.IsLoggedIn)
        {
            Debug.LogWarning("Facebook FriendShips feature is disabled.\nFB: Is not Logged In.");
            Destroy(this);
        }
        else
        {
            FBScore = new FBScore();
        }
    }

    IEnumerator Start()
    {
        // FBScore is read only after a one-second delay, and once its scores have arrived.
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(CR_ManageScore());
        yield return null;
    }

    void InitializeData()
    {
        availableIDs = new List<string>(FBScore.data.Count);
        // avatars stays index-aligned with availableIDs: each removal takes both entries.
        avatars = new List<FBAvatar>(FBScore.data.Count);
        // Each avatar request starts here, so sprites may still be loading when ships are created.
        for (int i = 0; i < FBScore.UserIDs.Count; i++)
        {
            availableIDs.Add(FBScore.UserIDs[i]);
            avatars.Add(new FBAvatar(availableIDs[i], FBAvatar.AvatarSize.medium));
        }
    }

    IEnumerator CR_ManageScore(float timeout = 5f)
    {
        float timer = 0;
        if (!FB.IsLoggedIn)
        {
            yield return null;
            yield break;
        }
        while (true)
        {
            // The wait ends when any score data arrives or after about timeout seconds of frame
            // time. InitializeData runs in both cases.
            if (FBScore.data.Count > 0 || timer > timeout)
            {
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        InitializeData();

        // The i-- keeps the loop on the slot that now holds the next entry. For example, removing
        // index 2 of 5 shifts the old index 3 into 2, which is checked next.
        for (int i = 0; i < availableIDs.Count; i++)
        {
            if (FBScore.data[availableIDs[i]].score == 0)
            {
                availableIDs.RemoveAt(i);
                avatars.RemoveAt(i);
                i--;
            }
        }
        
        while (availableIDs.Count > 0)
        {
            for (int i = 0; i < availableIDs.Count; i++)
            {
                if (FBScore.data[availableIDs[i]].score == 0)
                {
                    availableIDs.RemoveAt(i);
                    avatars.RemoveAt(i);
                    i--;
                    continue;
                }

                // Scores from 1 to 50 are neither shown nor removed, so they stay in the list.
                if (FBScore.data[availableIDs[i]].score > 50)
                {
                    // Filters out visible friends with scores that are almost the same you on the ladderboard
                    if (GameMechanics.instance.game_PlayerScore + 50 >= FBScore.data[availableIDs[i]].score)
                    {
                        GameObject ship = Instantiate(friendShipPrefab);
                        ship.transform.SetParent(transform, false);
                        // The player's own entry is labelled as a high score instead of with a
                        // username.
                        ship.GetComponent<FriendShip>().Username = availableIDs[i] == FB.UserId ? "High score!" : FBScore.data[availableIDs[i]].username;
                        ship.GetComponent<FriendShip>().Score = FBScore.data[availableIDs[i]].score.ToString();
                        // The ID check skips an avatar that is not this friend's.
                        if (availableIDs[i] == avatars[i].userID)
                        {
                            if (avatars[i].sprite != null)
                                ship.GetComponent<FriendShip>().Avatar = avatars[i].sprite;
                        }

                        // i is not decremented here, so the entry that shifts into index i is
                        // skipped and checked on the next frame.
                        availableIDs.RemoveAt(i);
                        avatars.RemoveAt(i);
                    }
                }
            }
            yield return null;
        }
    }
}
