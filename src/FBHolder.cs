/*
 * Connects the game to the Facebook SDK through a scene-wide singleton. Awake initialises the SDK,
 * and login, sharing and invites all go through FB calls whose results come back in callbacks. A
 * successful login starts a score load through FBScore and reconciles the Facebook score with the
 * locally stored best score. Sharing logs in first when needed, then fetches the app picture
 * before posting a feed story, and a sent invite rewards one free coin pack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using FentaTia;
using Facebook.MiniJSON;

public class FBHolder : MonoBehaviour {

	public static FBHolder instance;
    public delegate FacebookDelegate authCallback(FBResult result); 
    public GameObject LoginWindowPrefab;

    void Awake(){
		// Set before FB.Init so other scripts can reach this component through instance as soon as
		// Awake has run; if several exist, the last Awake wins.
		instance = this;
		FB.Init(SetInit, OnHideUnity);
	}
	#region Initialization
	void SetInit(){
		Debug.Log("FB Init done.");
		if(FB.IsLoggedIn){
			Debug.Log("FB Logged In!");
		}
	}
    public void Login()
    {
        // Picks the callback by whether an object named socialButton exists in the scene: if it
        // does, the main menu handles the login result, otherwise AuthCallback here does.
        var socialButton = GameObject.Find("socialButton");
        if (socialButton)
        {
            FBLogin(MainMenu.instance.FBAuthCallback);
        }else
        {
            FBLogin(AuthCallback);
        }
    }
	/// <summary>
	/// Called by the SDK when its own UI covers the game; a time scale of 0 freezes scaled-time
	/// updates until the game is shown again.
	/// </summary>
	void OnHideUnity(bool isGameShown){
		if (!isGameShown) { Time.timeScale = 0; }else{Time.timeScale = 1; }
	}
    public void FBLogin(FacebookDelegate authCallback)
    {
        // Asks for email, feed posting and friend-list permissions in one request; the passed
        // callback receives the result whether or not login succeeded.
        FB.Login("email,publish_actions,user_friends", authCallback);
    }
    public void AuthCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            if (FindObjectOfType<UIFacebookConnect>())
            {
                FindObjectOfType<UIFacebookConnect>().GetComponent<PopupWindow>().CloseWindow();
            }
            // Constructing FBScore starts the score request; the handler below runs when the
            // static OnScoreDataLoaded event fires with the player's Facebook score.
            FBScore fb = new FBScore();
            FBScore.OnScoreDataLoaded += delegate (int score)
            {
                // If the local best beats the stored Facebook score, the local best is uploaded
                // and saved again; for example, a local 900 against a Facebook 700 posts 900.
                if (fb.GetPlayerScore() < GameExtensions.GetPlayerScore(true))
                {
                    fb.SetScore(GameExtensions.GetPlayerScore(true));
                    GameExtensions.SetPlayerScore(GameExtensions.GetPlayerScore(true));
                }
                if (StatsController.instance != null) { StatsController.instance.SetBestDistance(score); }    
            };
        }
        else
        {        
             Debug.LogWarning("FB Login failed.");
        }
    }
    #endregion
    #region Share/Invite
    /// <summary>
    /// Share/post on wall, btnUI method
    /// </summary>
    public void ShareWithFriends()
    {
        GameStaticExtensions.Play(GameExtensions.instance.ClickSound);
        if (FB.IsLoggedIn)
        {
            Share();            
        }else
        {
            // Shares only after a login that returned no error; a failed login posts nothing.
            FBLogin(delegate (FBResult fbResult) {
                if (fbResult.Error == null)
                {
                    Share();
                }
            });
        }
    }



    void Share()
    {
        FB
        .API("/" + FB.AppId + "/picture?redirect=0&fields=url", Facebook.HttpMethod.GET, delegate
        (FBResult r)
        {            
            string imgURL = "https://scontent.xx.fbcdn.net/hphotos-xpa1/t39.2081-0/p75x75/12057109_1651738888427392_637485414_n.png";      
            // Falls back to the fixed image above when the picture request fails; on success the
            // URL is read from the data object of the JSON reply.
            if (r.Error == null)
            {
                var dict = Json.Deserialize(r.Text) as IDictionary;
                var data = dict["data"] as Dictionary<string, object>;
                imgURL = data["url"].ToString();
            }

            // Mentions the best score only when it is above zero; the link carries the user id, or
            // guest when nobody is logged in.
            string title = GameExtensions.GetPlayerScore(true) > 0 ? " My record is " + GameExtensions.GetPlayerScore(true) + " in Asteroids Rush!" : "I am playing Asteroids Rush!";
            string name = "Check out Asteroids Rush!";
            string link = "http://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest");
            string description = title;

            FB.Feed(
                toId: string.Empty,
                link: link,
                linkName: name,
                linkCaption: description,
                linkDescription: string.Empty,
                picture: imgURL,
                mediaSource: string.Empty,
                actionName: string.Empty,
                actionLink: string.Empty,
                reference: string.Empty,
                properties: null,
                callback: null);
        
            });
    }

    public void InviteFriends()
    {
        string title = "This game is really cool! Come and join me. now.";
        string message = "Invite your friends to join your adventures!";
        FB.AppRequest(
            message: title,
            actionType: null,
            objectId: null,
            to: null,
            data: string.Empty,
            title: message,
            callback: inviteFriendsCallback);
    }

    public void inviteFriendsCallback(FBResult result)
    {
        Debug.Log("You've invited a friend!");

        Debug.Log("Result error: " + result.Error);
        Debug.Log("Result text: " + result.Text);

        // Any reply without an error whose text lacks "cancelled" counts as a sent invite and gives
        // one free coin pack.
        if (result.Error == null && result.Text.ToString().IndexOf("cancelled") == -1)
        {
            Debug.Log("You have invited some friends!");
            StoreAsset.COINS_FREE_PACK.Give(1);
        } else
        {
            Debug.Log("You have not invited anyone.");
        }
    }

    #endregion
}
