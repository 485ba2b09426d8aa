/*
 * Holds shared game helpers around a scene singleton: PlayerPrefs-backed counters, scores, control
 * type and bonus items, camera size, cleanup of play objects, ads, achievements and timing
 * coroutines. Scores flow through SetPlayerScore, which keeps the best score and reports to the
 * social leaderboard, while GetPlayerScore reads the live game score during play. The coroutines
 * wait in real time, so they keep running while Time.timeScale is 0. cameraWidth is set only in
 * Awake, so Awake must run before it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FentaTia;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class GameExtensions : MonoBehaviour {

	public static GameExtensions instance;
	public const string GPG_Leaderboard_ID = "YOUR_LEADERBOARD_ID";
    /// <summary>
    /// Half the visible width of the main orthographic camera, set once in Awake.
    /// </summary>
    public static float cameraWidth;
	public static Color BackgroundLoadingColor = GameStaticExtensions.Color32(new Color(2, 44, 89));

    private ControlTypes _controlType;

    public AudioClip ClickSound;
    public AudioClip ItemSelectedClickSound;

    void Awake()
    {
        instance = this;
        name = "GameExtensions";
        cameraWidth = Camera.main.orthographicSize * Camera.main.aspect;
    }

    public static int GameLaunchesCounter(bool incrementValue = false)
    {
        if (incrementValue)
        {
            // A missing key reads as 0, so the first increment stores 1.
            PlayerPrefs.SetInt("gamelaunchescounter", PlayerPrefs.GetInt("gamelaunchescounter") + 1);
        }
        return PlayerPrefs.GetInt("gamelaunchescounter");
    }

    public static Vector2 CameraSize(Camera c = null)
    {
        if(c == null){c = Camera.main;}
        // Orthographic size is half the view height; for a size of 5 and an aspect of 1.6 this
        // returns 16 by 10.
        float height = 2f * c.orthographicSize;
        float width = c.aspect * 2f * c.orthographicSize;
        return new Vector2(width, height);
    }
    public ControlTypes controlType
    {
        get
        {
            // Reads PlayerPrefs on each call rather than _controlType; any stored text other than
            // tap or rotate, or no key at all, gives drag.
            return PlayerPrefs.GetString("controlType") == "tap" ? ControlTypes.tap : PlayerPrefs.GetString("controlType") == "rotate" ? ControlTypes.rotate : ControlTypes.drag;
        }
        set
        {
            // Changing the control scheme resets the hint counter before the new value is saved.
            Hint.ResetHintsCounter();
            PlayerPrefs.SetString("controlType", value.ToString());
            _controlType = value;
        }
    }
    public enum ControlTypes{tap, rotate, drag}
    #region Functions
    public static bool isOnline()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable) { return true; }
        return false;
    }
    /// <summary>
    /// Gets the last sibling child at parent Transform only.. Not sub child at all.
    /// </summary>
    /// <returns>The last sibling.</returns> *Use this function on UI!
    /// <param name="parent">Parent.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetLastSibling<T>(Transform parent)
    {
        List<T> tList = parent.GetComponentsInChildren<T>().ToList();
		tList.OrderBy (s => (s as Transform).GetSiblingIndex ());
		return tList.LastOrDefault();
    }
    /// <summary>
    /// Removes the objects from scene that are obviously self destroying but needs to be destroy directly in this case.
    /// </summary>
    public void RemoveObjectsFromScene()
    {
		List<GameObject> gameObjectsInScene = new List<GameObject>();        
        
        // Tagged objects, bonus items and scrap are gathered into one list and destroyed together
        // at the end; Unity carries out Destroy at the end of the frame, not at once.
        gameObjectsInScene.AddRange(GameObject.FindGameObjectsWithTag("blackHole"));
        gameObjectsInScene.AddRange(GameObject.FindGameObjectsWithTag("point"));
        gameObjectsInScene.AddRange(GameObject.FindGameObjectsWithTag("cannon"));
        gameObjectsInScene.AddRange(GameObject.FindGameObjectsWithTag("effects"));

        if(Shield.instance != null) { Destroy(Shield.instance.gameObject); }
        
        List<GameObject> toDestroy = new List<GameObject>();
        // Asteroids of both kinds are destroyed through a separate list.
        toDestroy.AddRange(FindObjectsOfType<Asteroid>().Select(a => a.gameObject));
        toDestroy.AddRange(FindObjectsOfType<AsteroidHarmless>().Select(a => a.gameObject));

        toDestroy.ForEach(g => Destroy(g.gameObject));
        
        var bonuses = FindObjectsOfType(typeof(BonusItem));
		foreach (BonusItem bonus in bonuses){gameObjectsInScene.Add(bonus.gameObject);}

		var scraps = FindObjectsOfType(typeof(ScrapMetal));
		foreach (ScrapMetal scrap in scraps){gameObjectsInScene.Add(scrap.gameObject);}
        

        for (int i = 0; i < gameObjectsInScene.Count; i++){Destroy(gameObjectsInScene[i]);}
    }
    /// <summary>
    /// Gets the percentage between 2 numbers.
    /// </summary>
    /// <returns>The percentage.</returns>
    /// <param name="a">The part.</param>
    /// <param name="b">The whole.</param>
	public static int GetPercentage(float a, float b){return (int) (a / b * 100);}

    /// <summary>
    /// Gets the random enum.
    /// </summary>
    /// <returns>The random enum.</returns>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetRandomEnum<T>()
    {
        var values = Enum.GetValues(typeof(T));
        // Random.Range with int bounds excludes the maximum, so every enum value can be picked.
        return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }
    public static void AddBonusItem(string itemId)
    {
        PlayerPrefs.SetInt(itemId, PlayerPrefs.GetInt(itemId) + 1);
    }
    public static bool UseBonusItem(string itemId)
    {
        // Refuses at zero so a count never goes negative; returns whether one was spent.
        if (PlayerPrefs.GetInt(itemId) > 0)
        {
            PlayerPrefs.SetInt(itemId, PlayerPrefs.GetInt(itemId) - 1);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Gets the player power up items.
    /// </summary>
    /// <returns>The player power up items.</returns>
    /// <param name="itemId">Can be: StoreAsset.EXTRAFUEL_GOOD_INFO[0], StoreAsset.MAGNET_GOOD_INFO, StoreAsset.SHIELD_GOOD_INFO, StoreAsset.SUPERBOMB_GOOD_INFO</param>
    public static int GetPowerUpItemAmount(string itemId)
    {
        // Extra fuel keeps its amount under its own key; every other item uses its id as the key.
        if (itemId == StoreAsset.EXTRAFUEL_GOOD_INFO[0])
        {
            return PlayerPrefs.GetInt("extraFuel_val");
        }else
        {
            return PlayerPrefs.GetInt(itemId);
        }
    }
    /// <summary>
    /// Gets the type of the ship by passing param shipID
    /// </summary>
    /// <returns>The ship type.</returns>
    /// <param name="shipID">Ship ID.</param>
    public static int GetShipType(string shipID)
    {
        try{
            // Takes the first run of digits in the id, so ship12b3 gives 12. An id with no digits
            // makes the conversion throw, which is logged and returns 0.
            return Convert.ToInt32(Regex.Match(shipID, @"\d+").Value);
        }catch(Exception ex){
            Debug.LogError(ex.Message);
            return 0;
        }
    }
    /// <summary>
    /// Gets the type of the ship by getting PlayerPrefs "shipType" value
    /// </summary>
    /// <returns>The ship type.</returns>
    public static int GetShipType()
    {
        return PlayerPrefs.GetInt("shipType");
    }
    /// <summary>
    /// Gets the player score.
    /// </summary>
    /// <returns>The player score.</returns>
    /// <param name="returnBestScore">If set to <c>true</c> return best score.</param>
    public static int GetPlayerScore(bool returnBestScore = false)
    {
        // The best score comes straight from storage. The current score is 0 until one has been
        // saved, and during play it is the live GameMechanics value.
        if (returnBestScore) { return PlayerPrefs.GetInt("bestscore"); } else
        {
            if (PlayerPrefs.HasKey("score"))
            {
                return GameMechanics.instance != null ? (int)GameMechanics.instance.game_PlayerScore : PlayerPrefs.GetInt("score");
            }
            return 0;
        }
    }
    /// <summary>
    /// Sets the player score.
    /// </summary>
    /// <param name="score">Score.</param>
    /// <param name="SubmitOnLeaderboards">If set to <c>true</c> submit score on leaderboards.</param>
    public static void SetPlayerScore(int score, bool SubmitOnLeaderboards = true)
    {
        
        // An equal score also rewrites the best, and the last score is always stored.
        if ((score) >= PlayerPrefs.GetInt("bestscore"))
        {
            PlayerPrefs.SetInt("bestscore", score);
        }
        
        PlayerPrefs.SetInt("score", score);
        if (SubmitOnLeaderboards)
        {
            // The leaderboard report is skipped when the social user is not signed in, and its
            // null callback means the result is ignored.
            if (Social.localUser.authenticated) { Social.ReportScore(score, GPG_Leaderboard_ID, null); }
        }
    }
    #endregion

    /// <summary>
    /// Counts an int up from value to value plus add, passing each step to result, waiting in real
    /// seconds between steps and raising the pitch of a tick sound.
    /// </summary>
    public IEnumerator CR_SmoothUpdateValue(int value, int add, float delayBetween, Action<int> result, AudioSource audioSource = null, int denominator = 15)
    {
        int newValue = value;
        do
        {
            yield return StartCoroutine(CR_WaitForRealSeconds(delayBetween));
            if (audioSource && audioSource.clip != null && add > 0)
            {                
                // Pitch rises by denominator thousandths on each tick and is not reset in this
                // method.
                audioSource.pitch += denominator*0.001f;
                audioSource.PlayOneShot(audioSource.clip);
            }   
            // Large additions step by add over denominator, small ones by 5. With value 100, add
            // 100 and denominator 15, the step is 6, reaching 196 and then 202, which is clamped
            // by reporting 200, and the loop ends.
            if (add >= 50)
            {
                result(newValue += add / denominator);
            } else
            {
                result(newValue += 5);
            }
            // With add 0 the body still runs once, reporting value plus 5 and then value.
            if(newValue > value+add)
            {
                result(value+add);
            }
        }
        while (newValue < value + add);        
    }

    /// <summary>
    /// Runs only on handheld devices, and only while the no-ads balance is 0.
    /// </summary>
    public void ShowAds(string placement = "undefined", bool keepLimit = false, int freeOfAdsLimit = 4)
    {
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {

            if (!PlayerPrefs.HasKey("interAd_counter"))
            {
                PlayerPrefs.SetInt("interAd_counter", 0);
            }           
            if (StoreAsset.NO_ADS_LTVG.GetBalance() == 0)
            {
                // Counts calls and shows an ad on the call after the limit is reached: with a
                // limit of 4, calls one to four raise the counter to 4, and the fifth shows an ad
                // and resets it. The reset happens even when no ad is ready, and keepLimit leaves
                // the counter unchanged.
                if (PlayerPrefs.GetInt("interAd_counter") == freeOfAdsLimit)
                {
                    if (Advertisement.IsReady())
                    {
                        Advertisement.Show();
                    }                    
                    PlayerPrefs.SetInt("interAd_counter", 0);
                }
                else
                {
                    if (!keepLimit)
                    {
                        PlayerPrefs.SetInt("interAd_counter", PlayerPrefs.GetInt("interAd_counter") + 1);
                    }
                }
            }           
        }
    }

    public void AchievementsManager()
    {
        // Uses the current score, not the best; the bands do not overlap, so at most one
        // achievement is reported per call.
        var score = GetPlayerScore();
        if (Social.localUser.authenticated)
        {
			// Coins are given only on a successful report and only once per achievement, tracked
			// by the keys a1 to a7.
			if (score >= 300 && score < 1000) { Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1", 100.0f, delegate(bool success) { if (success && !PlayerPrefs.HasKey("a1")) { PlayerPrefs.SetInt("a1", 1);StoreAsset.COINS_CURRENCY.Give(15);} }); }
			if (score >= 1000 && score < 2000) { Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 100.0f, delegate(bool success) { if (success && !PlayerPrefs.HasKey("a2")) { PlayerPrefs.SetInt("a2", 1);StoreAsset.COINS_CURRENCY.Give(50);} }); }
			if (score >= 2000 && score < 2500) { Social.ReportProgress("YOUR_ACHIEVEMENT_ID_3", 100.0f, delegate(bool success) { if (success && !PlayerPrefs.HasKey("a3")) { PlayerPrefs.SetInt("a3", 1);StoreAsset.COINS_CURRENCY.Give(150);} }); }
			if (score >= 2500 && score < 3000) { Social.ReportProgress("YOUR_ACHIEVEMENT_ID_4", 100.0f, delegate(bool success) { if (success && !PlayerPrefs.HasKey("a4")) { PlayerPrefs.SetInt("a4", 1);StoreAsset.COINS_CURRENCY.Give(300);} }); }
			if (score >= 3000 && score < 3500) { Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5", 100.0f, delegate(bool success) { if (success && !PlayerPrefs.HasKey("a5")) { PlayerPrefs.SetInt("a5", 1);StoreAsset.COINS_CURRENCY.Give(500);} }); }
			if (score >= 3500 && score < 4000) { Social.ReportProgress("YOUR_ACHIEVEMENT_ID_6", 100.0f, delegate(bool success) { if (success && !PlayerPrefs.HasKey("a6")) { PlayerPrefs.SetInt("a6", 1);StoreAsset.COINS_CURRENCY.Give(700);} }); }
			if (score >= 4000) { Social.ReportProgress("YOUR_ACHIEVEMENT_ID_7", 100.0f, delegate(bool success) { if (success && !PlayerPrefs.HasKey("a7")) { PlayerPrefs.SetInt("a7", 1);StoreAsset.COINS_CURRENCY.Give(1200);} }); }
        }
    }

    /// <summary>
    /// Wait For Unscaled Seconds
    /// </summary>
    /// <returns>The  wait for seconds.</returns>
    /// <param name="time">Time.</param>
    public static IEnumerator CR_WaitForRealSeconds(float time)
    {
        // Real time since startup ignores Time.timeScale, so this wait ends even while the game is
        // paused.
        float start = Time.realtimeSinceStartup;       
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    public static bool SaveInvitedUserID(string FBUserID)
    {
        // Returns true only the first time an id is saved, so a caller can reward each invited
        // user once.
        if (!PlayerPrefs.HasKey("FB_" + FBUserID))
        {
            PlayerPrefs.SetString("FB_" + FBUserID, "1");
            return true;
        }
        return false;
    }
}
