/*
 * Loads the app's Facebook score list into a dictionary keyed by user id, and posts the player's
 * own score. The constructor starts the request at once. When the reply parses, the static
 * OnScoreDataLoaded event is raised with the logged-in player's score, so listeners must subscribe
 * to hear it. Lookups made before the reply arrives see empty data.
 */
using UnityEngine;
using Facebook;

using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using FentaTia;
using Soomla.Levelup;
using UnityEngine.SocialPlatforms;

public class FBScore{

	public delegate void FBScoreEventHandler(int playerScore);
	public static event FBScoreEventHandler OnScoreDataLoaded;

	public Dictionary<string, ScoreValue> data { get; private set; }
	public List<string> UserIDs { get; private set; }

	public FBScore(){
		data = new Dictionary<string, ScoreValue>();
		UserIDs = new List<string>();
		LoadData();
	}

	private void LoadData(){FB.API("/" + FB.AppId + "/scores", Facebook.HttpMethod.GET, LoadDataCallback);}

	private void LoadDataCallback(FBResult result){
		if(result.Error == null){
			IDictionary jsonDict = Json.Deserialize(result.Text) as IDictionary;
			var dataLi = (List<object>) jsonDict["data"];
			// Each entry holds a user object with an id and a name, plus a score; a repeated id
			// would make Add throw.
			data = new Dictionary<string, ScoreValue>(dataLi.Count);
			for (int i = 0; i < dataLi.Count; i++) { 
				var dataDi = dataLi[i] as Dictionary<string, object>;
				var user = dataDi["user"] as Dictionary<string, object>;
				UserIDs.Add(user["id"].ToString());
				data.Add(user["id"].ToString(), new ScoreValue(user["name"].ToString(), dataDi["score"].ToString()));
			}
			if(OnScoreDataLoaded != null){
				OnScoreDataLoaded(GetPlayerScore());
			}
		}
	}

	public int GetScore(string userID){
		ScoreValue outValue;
         // A missing id leaves outValue at its default, so unknown users and a list that has not
         // loaded yet both read as score 0.
         data.TryGetValue(userID, out outValue);
		return outValue.score;
	}
	public int GetPlayerScore(){
		return GetScore(FB.UserId);
	}

	public void PlayerScoreCallback(Action<int> score){
		score(GetScore(FB.UserId));
	}

	public void SetScore(int score){
		// Posts nothing when not logged in; errors from the post are only logged.
		if(FB.IsLoggedIn){
			Dictionary<string, string> scoreSubmission = new Dictionary<string, string>() {{"score", score.ToString()}};
			FB.API("/me/scores", Facebook.HttpMethod.POST, SaveScoreCallback, scoreSubmission);			
		}
	}



	private static void SaveScoreCallback(FBResult result){
		if(result.Error != null){Debug.LogError("FB: Cannot save score.\n" + result.Error);}        
	}
    public struct ScoreValue
    {
        public string username;
        public int score;

        public ScoreValue(string username, string score)
        {
            this.username = username;
            // Throws if the score text is not an integer, and the exception leaves
            // LoadDataCallback partway through its loop.
            this.score = System.Convert.ToInt32(score);
        }
        public override string ToString()
        {
            return string.Format("{0}: {1}", username, score);
        }
    }
}
