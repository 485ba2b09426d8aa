/*
 * Runs one play session. Awake registers the static instance, spawns the player GUI and scales the
 * background sprites. Start raises OnGameStart, sets audio and layer collisions, and starts the
 * SlowUpdate and BossSpawning coroutines. SlowUpdate grows the score, refreshes and fades the GUI,
 * and watches for game over, while BossSpawning starts a boss each time the score passes a random
 * threshold. Update counts boss time, spawns sputniks on a timer and toggles the pause menu on
 * Escape; show_GUIMenu and game_UnPause hand Time.timeScale off through lastTimescale. Gameover
 * runs the end sequence once, then destroys this component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine.Advertisements;
using FentaTia;


public class GameMechanics : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the end sequence reads GaragePrefab and game_PlayerPoints back through it.
	/// </summary>
	public static GameMechanics instance = null;
	public static event GameStartHandler OnGameStart;
	public static event GameEndHandler OnGameEnd;

    public enum GameStates { active, paused };
    /// <summary>
    /// Raised with paused by show_GUIMenu for non-garage menus, and with active by game_UnPause.
    /// </summary>
    public static event GameStateHandler OnGameStateChanged;

	public delegate void GameStartHandler();
	public delegate void GameEndHandler();
    public delegate void GameStateHandler(GameStates gameState);

	/// <summary>
	/// orthographicSize is half the view height, so multiplying by aspect gives half the visible
	/// width.
	/// </summary>
	public static float cameraWidth;

	public GameObject PlayerGUI {get; private set;}
	public GameObject PlayerGUI_Prefab;
	public GameObject HPBarPrefab;
	private GameObject UIPoints;

	public Text GUI_PlayerScore;
	[HideInInspector]
	public Text GUI_Points;
	/// <summary>
	/// Slots are refilled from the Image children of the points object whenever any of the three is
	/// null; SlowUpdate rocks slots 0 and 2.
	/// </summary>
	public Image[] GUI_PointSprites = new Image[3];

	public float game_PlayerScore {get; set;}
	public int game_PlayerPoints {get; set;}
	public int game_PlayerTotalPoints {get; set;}
	/// <summary>
	/// Used as a flag: 0 while playing, 1 once CR_Gameover has started; SlowUpdate calls Gameover
	/// whenever it reads 1.
	/// </summary>
	public int game_isGameover {get; set;}

	public Texture2D pointTexture, deadTexture, starTexture;

	public GameObject pref_pauseMenu, pref_ReviveWindow;

	public GameObject GaragePrefab;

	public static bool wasMonkeyUsed;
	public static int retreatedBossesCounter;

    //Bosses
    public List<GameObject> bosses;
    
	public bool paused {get; set;}
	/// <summary>
	/// While true, BossSpawning starts no new boss, the score stops growing and
	/// TotalTimeofBossfight accumulates.
	/// </summary>
	public static bool isBossFight {get; set;}

	public bool wasAlreadyRevived {get; set;}

	/// <summary>
	/// Sum of scaled frame times over every frame with a boss fight.
	/// </summary>
	public float TotalTimeofBossfight {get; private set;}

	/// <summary>
	/// Points value last seen by SlowUpdate; a difference flashes the points display, and
	/// updateGUIScore fades it only while the two match.
	/// </summary>
	private int lastPoint;

	public GameObject hintPrefab;
	public GameObject explosion_large, explosion_small;
	public GameObject PhraseCloudPrefab;
	public GameObject MonkeyPrefab;

	private int spawnedBossesCounter;
	/// <summary>
	/// Makes every Gameover call after the first a no-op, so CR_Gameover starts once.
	/// </summary>
	private bool gameoverInitiated;
	public GameObject[] arrayOfSputniks;

	/// <summary>
	/// Time scale restored by game_UnPause.
	/// </summary>
	private float lastTimescale = 1f;

	/// <summary>
	/// Counts scaled seconds up to 10 before any sputnik can spawn.
	/// </summary>
	float sputnikDelaySpawn = 0;
	/// <summary>
	/// Current spawn interval in unscaled seconds, re-rolled after each spawn.
	/// </summary>
	float sputnikFrequency = 10;
	float sputnikTimer;
	float sputnikStartTime;
	/// <summary>
	/// Base interval captured in Start; re-rolls stay between it and 1.25 times it.
	/// </summary>
	float sputnikStartFrequency;

	void Awake()
	{
		instance = this;
		cameraWidth=Camera.main.orthographicSize*Camera.main.aspect;

		PlayerGUI = PlayerGUI_Prefab.Spawn(true);
        GUI_Points = GameObject.FindWithTag("gui_points").GetComponent<Text>();
		
		isBossFight = false;
		game_isGameover=0;

        // Each background sprite is scaled to cover the view, plus 0.4 extra on both scale axes.
        for (int i = 0; i < GameObject.FindGameObjectsWithTag("background").Length; i++)
        {
            GameObject.FindGameObjectsWithTag("background")[i].FillScreen(new Vector2(0.4f, 0.4f));
        }
        GameObject.Find("earth").FillScreen(new Vector2(0, -0.5f));
        GameObject.Find("earth_sky").FillScreen(new Vector2(0.2f, 0));
        // The y scale from FillScreen is overwritten with 1, so only the horizontal fill of
        // earth_sky is kept.
        GameObject.Find("earth_sky").transform.localScale = new Vector3(GameObject.Find("earth_sky").transform.localScale.x, 1, 1);
	}

	void Start()
	{
		// The null check skips the raise when nothing has subscribed.
		if (OnGameStart != null)
			OnGameStart();

		wasAlreadyRevived = false;

        // Any value other than 1, including an unset key (0), mutes all audio.
        if (PlayerPrefs.GetInt("soundActive") == 1)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }

		// The loop runs for layers 8 through 11, so layer 11 also ignores itself.
		for (int i = 8; i < 12; i++)
		{
			Physics2D.IgnoreLayerCollision(11, i);
		}

		Physics2D.IgnoreLayerCollision(13, 12);

		Physics2D.IgnoreLayerCollision(15, 12);

		// Layer 12 now ignores layers 11, 12, 13, 15 and 16.
		Physics2D.IgnoreLayerCollision(12, 12);
		Physics2D.IgnoreLayerCollision(12, 16);

		Physics2D.IgnoreLayerCollision(12, 11);
		Physics2D.IgnoreLayerCollision(15, 11);

		// Taken before the reset below; if points were already non-zero, the first SlowUpdate pass
		// sees a change and flashes the display.
		lastPoint = game_PlayerPoints;

		Instantiate(hintPrefab);

        game_PlayerPoints = 0;

		// The flag is stored before reporting, and the callback ignores success, so the 5 coins
		// come whatever the report result.
		if (Social.localUser.authenticated && PlayerPrefs.GetInt("firstLaunch") == 0)
		{
			PlayerPrefs.SetInt("firstLaunch", 1);
            Social.ReportProgress("YOUR_ACHIEVEMENT_FIRST_LAUNCH_ID", 100.0f, (bool success) =>
			{
				StoreAsset.COINS_CURRENCY.Give(5);
			});
		}

		UIPoints = GameObject.FindWithTag("gui_points");

		sputnikStartFrequency = sputnikFrequency;

		StartCoroutine(SlowUpdate());
		StartCoroutine(BossSpawning());

        // Total points mirror the coin balance; a non-positive balance becomes 0.
        if (StoreAsset.COINS_CURRENCY.GetBalance() > 0)
        {
			game_PlayerTotalPoints = StoreAsset.COINS_CURRENCY.GetBalance();
        }
        else
        {
            game_PlayerTotalPoints = 0;
        }
        // Time.timeScale keeps its value across scene loads, so it is set back to 1 here.
        Time.timeScale=1f;
        FlashScreen.instance.Flash(GameExtensions.BackgroundLoadingColor, 0.5f, 0f, true);
	}

    /// <summary>
    /// With the default -1 the threshold is an int from 800 to 1099, fixed for the session.
    /// Example: threshold 900 starts the first boss at score 900, then lastPlayerScore becomes that
    /// score plus 0–49, so the next needs about 1800–1850.
    /// </summary>
    private System.Collections.IEnumerator BossSpawning(float valueBorder = -1)
    {
        float lastPlayerScore = 0;
        if (valueBorder == -1)
        {
            valueBorder = Random.Range(800, 1100);
        }
        // Shuffled once; bosses then spawn in that order and wrap back to the first after the
        // last.
        bosses.Shuffle();

        while (true)
        {
            if (game_isGameover == 0 && (game_PlayerScore >= lastPlayerScore + valueBorder) && !GameMechanics.isBossFight)
            {
                GameMechanics.isBossFight = true;
                lastPlayerScore = game_PlayerScore + Random.Range(0, 50);
                if (spawnedBossesCounter >= bosses.Count)
                {
                    spawnedBossesCounter = 0;
                }
                bosses[spawnedBossesCounter++].Spawn();
            }
            // The check runs once per frame.
            yield return null;
        }
    }

	private void adsInitialize()
	{
	}

	void Update()
	{
		if (GameMechanics.isBossFight)
		{
			TotalTimeofBossfight += Time.deltaTime;
		}

		spawnRandomSputnik();
		// Escape is ignored while any PopupWindow exists. It opens the pause menu when playing and
		// unpaused, otherwise unpauses silently if paused; paused flips on every accepted press,
		// even when neither branch acts.
		if (Input.GetKeyDown(KeyCode.Escape) && FindObjectsOfType<PopupWindow>().Length == 0)
		{
			if (game_isGameover != 1 && !paused)
			{
				show_GUIMenu(pref_pauseMenu);
			}
			else
			{
				if (paused && game_isGameover==0 && FindObjectsOfType<PopupWindow>().Length == 0)
				{
					game_UnPause(true);
				}
			}
			paused = !paused;
		}
	}

    public void Gameover(float delay = 1.5f, bool giveCoins = true, bool skipCurrentScore = false)
    {
        if (!gameoverInitiated)
        {
            gameoverInitiated = true;
            StartCoroutine(CR_Gameover(delay, giveCoins, skipCurrentScore));

        }
    }

    /// <summary>
    /// Order matters: the scene is cleared and spawners destroyed first, then a wait in real
    /// seconds that still ends at timeScale 0, then bosses and explosions are removed before the
    /// garage and stats appear and coins are paid.
    /// </summary>
    private IEnumerator CR_Gameover(float delay = 1.5f, bool giveCoins = true, bool skipCurrentScore = false)
	{
		if (OnGameEnd != null)
			OnGameEnd();
		Debug.LogWarning("Game over");
		game_isGameover = 1;

		GameExtensions.instance.RemoveObjectsFromScene();

		Destroy(AsteroidSpawner.instance.gameObject);
		Destroy(BonusSpawner.instance.gameObject);

        yield return (StartCoroutine(GameExtensions.CR_WaitForRealSeconds(delay)));

		// Destroy takes effect after the frame, so the array stays the same length while the loop
		// walks it.
		for (int i=0; i<FindObjectsOfType<Boss>().Length;i++)
		{
			Destroy(FindObjectsOfType<Boss> ()[i].gameObject);
		}

		List<GameObject> obstacles = new List<GameObject>();
		foreach (ExplosionSmall e in FindObjectsOfType(typeof(ExplosionSmall)))
			obstacles.Add(e.gameObject);
		foreach (Explosion e in FindObjectsOfType(typeof(Explosion)))
			obstacles.Add(e.gameObject);

		for (int i=0; i<obstacles.Count;i++)
		{
			Destroy(obstacles[i]);
		}

		Destroy(PlayerGUI);

		if (Social.localUser.authenticated && PlayerPrefs.GetInt("firstDeath") == 0)
		{
			PlayerPrefs.SetInt("firstDeath", 1);
            Social.ReportProgress("YOUR_ACHIEVEMENT_FIRST_DEATH_ID", 100.0f, (bool success) =>
			{
				StoreAsset.COINS_CURRENCY.Give(5);
			});
		}

        GameExtensions.instance.ShowAds("gameover_ad", false, 4);

		GameObject garageObject = instance.GaragePrefab.Spawn(true);

        // Stats show stored values instead of loading; the balance text is taken before this run's
        // coins are given below.
        if (skipCurrentScore)
        {
			StatsController.instance.suppressLoadingStats = true;

            StatsController.instance.BestDistance = "Best: " + GameExtensions.GetPlayerScore(true).ToString();
            StatsController.instance.Points = StoreAsset.COINS_CURRENCY.GetBalance().ToString();
        }
        
		garageObject.GetComponentInChildren<GarageController>().OpenStats(true);

		GameExtensions.instance.AchievementsManager();

		if (giveCoins)
		{
			StoreAsset.COINS_CURRENCY.Give(instance.game_PlayerPoints);
		}

		// Destroy is deferred, so the player lookup below still runs; removing this component also
		// stops SlowUpdate and BossSpawning.
		enabled = false;
		Destroy(this);
		if (PlayerController.instance != null)
		{
			Destroy(PlayerController.instance.gameObject);
		}

		yield return null;
	}

	/// <summary>
	/// Loops about every 0.01 real seconds, so it keeps running while timeScale is 0.
	/// </summary>
	IEnumerator SlowUpdate()
	{
		while (true)
		{
			
			if (UIPoints == null)
			{
				if (GameObject.FindWithTag("gui_points") != null)
				{
					UIPoints = GameObject.FindWithTag("gui_points");
				}
			}

			// Repeated calls here are no-ops once gameoverInitiated is set.
			if (game_isGameover == 1)
			{
				Gameover();
			}
			updateGUIScore();

			if (game_PlayerScore < 0f)
			{
				game_PlayerScore = 0f;
			}

			if (!isBossFight && PlayerController.instance.isAlive)
			{
                // Adds ten times the last scaled frame delta per pass; at timeScale 0 that delta
                // is 0, so the score freezes while paused.
                game_PlayerScore += Time.deltaTime * 10;
			}

			if (game_PlayerPoints != lastPoint)
			{

				// Lerp clamps t to 1, giving alpha 4. updateGUIScore's fade multiplies alpha by
				// 0.975 per pass, so it stays at or above 1 for about 55 passes (4×0.975^55 ≈
				// 0.99).
				GUI_Points.color = new Color(GUI_Points.color.r, GUI_Points.color.g, GUI_Points.color.b, Mathf.Lerp(0f, 4f, 4f)); 
              
				foreach (Image guiPointStar in GUI_PointSprites)
				{
					guiPointStar.color = new Color(guiPointStar.color.r, guiPointStar.color.g, guiPointStar.color.b, Mathf.Lerp(0f, 4f, 4f));
				}

				lastPoint = game_PlayerPoints;
			}

			if (game_isGameover == 0)
			{
				if (GUI_PointSprites[0] == null || GUI_PointSprites[1] == null || GUI_PointSprites[2] == null)
				{
					for (int i = 0; i < UIPoints.GetComponentsInChildren<Image>().Length; i++)
					{
						GUI_PointSprites[i] = UIPoints.GetComponentsInChildren<Image>()[i];
					}
				}

				// Only w is replaced with sin(Time.time)/2, swinging between -0.5 and 0.5, which
				// rocks the outer sprites; the middle one is left alone.
				GUI_PointSprites[0].transform.rotation = new Quaternion(GUI_PointSprites[0].transform.rotation.x, GUI_PointSprites[0].transform.rotation.y, GUI_PointSprites[0].transform.rotation.z, Mathf.Sin(Time.time) / 2f);
				GUI_PointSprites[2].transform.rotation = new Quaternion(GUI_PointSprites[2].transform.rotation.x, GUI_PointSprites[2].transform.rotation.y, GUI_PointSprites[2].transform.rotation.z, Mathf.Sin(Time.time) / 2f);
			}

			if (paused)
			{
				PlayerPrefs.SetInt("GPG_AuthPrompt", 0); 
			}

			yield return StartCoroutine(GameExtensions.CR_WaitForRealSeconds(0.01f));
		}
	}

	/// <summary>
	/// Runs only while playing. It respawns the player GUI if no playerGUI-tagged object exists and
	/// reads the score from its second Text child. "f0" prints no decimals, so 123.6 shows as
	/// "124".
	/// </summary>
	private void updateGUIScore()
	{
		if (game_isGameover == 0)
		{
			if (!GameObject.FindWithTag("playerGUI"))
			{
				PlayerGUI = PlayerGUI_Prefab.Spawn(true);
			}

			if (GUI_Points == null)
			{
				GUI_Points = GameObject.FindWithTag("gui_points").GetComponent<Text>();
			}
            
			GUI_PlayerScore = PlayerGUI.GetComponentsInChildren<Text>()[1];
            GUI_PlayerScore.GetComponent<Text>().text = game_PlayerScore.ToString("f0");

			GUI_Points.text = game_PlayerPoints.ToString("f0");

			if (GUI_PointSprites[0] == null || GUI_PointSprites[1] == null || GUI_PointSprites[2] == null)
			{
				for (int i = 0; i < GameObject.FindWithTag("gui_points").GetComponentsInChildren<Image>().Length; i++)
				{
					GUI_PointSprites[i] = GameObject.FindWithTag("gui_points").GetComponentsInChildren<Image>()[i];
				}
			}

			// Fades only while no new points have arrived, easing alpha 2.5% toward 0 per pass.
			if (GUI_Points.color.a > 0f && lastPoint == game_PlayerPoints)
			{
				GUI_Points.color = new Color(GUI_Points.color.r, GUI_Points.color.g, GUI_Points.color.b, Mathf.Lerp(GUI_Points.color.a, 0f, 0.025f));

				for (int i = 0; i < GUI_PointSprites.Length; i++)
				{
					GUI_PointSprites[i].color = new Color(GUI_PointSprites[i].color.r, GUI_PointSprites[i].color.g, GUI_PointSprites[i].color.b, Mathf.Lerp(GUI_PointSprites[i].color.a, 0f, 0.025f));
				}
			}
		}
	}

	/// <summary>
	/// A menu spawns only when no gui_menu-tagged object exists. The garage gets the canvas width,
	/// opens its stats and removes the pause button; other menus hide the pause button and raise
	/// the paused state.
	/// </summary>
	public void show_GUIMenu(GameObject prefabMenuToDraw)
	{
		if (GameObject.FindGameObjectWithTag("gui_menu") == null)
		{
			// Saved only when the menu opens, so unpause returns to the scale that was active then.
			lastTimescale = Time.timeScale;

			GameObject go = prefabMenuToDraw.Spawn(true);
			if (go.gameObject.tag == "Garage")
			{
				go.GetComponent<GarageController>().canvasWidth = GameObject.FindWithTag("Canvas").GetComponent<RectTransform>().rect.width;
				go.GetComponent<GarageController>().OpenStats(true);
                Destroy(GameObject.Find("btn_pause"));
			}
			else
			{
                GameObject.Find("btn_pause").GetComponent<Image>().enabled = false;

                if (OnGameStateChanged != null)
                        OnGameStateChanged(GameStates.paused);
			}
		}

		// Set even when a menu was already open.
		Time.timeScale = 0f;
	}


	/// <summary>
	/// The Escape path passes true to skip the click sound.
	/// </summary>
	public void game_UnPause(bool muteSound = false)
	{
		if (!muteSound)
		{
			GameExtensions.instance.ClickSound.Play();
		}

        if (OnGameStateChanged != null)
            OnGameStateChanged(GameStates.active);
        
		foreach (GameObject uiObject in GameObject.FindGameObjectsWithTag("playerGUI"))
		{
			// Every playerGUI-tagged rect is moved back onto its anchor.
			uiObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}
		
		GameObject.Find("btn_pause").GetComponent<Image>().enabled = true;

		if (GameObject.FindObjectOfType<UIPause>() != null)
		{
			Destroy(GameObject.FindObjectOfType<UIPause>().gameObject);
		}

		Time.timeScale = lastTimescale;
	}

	/// <summary>
	/// Trace: after 10 scaled seconds the timer is first measured against start time 0, so it
	/// equals the whole unscaled run time and a sputnik spawns on the next frame. The interval then
	/// becomes a float from 10 to 12.5, and the timer counts from that spawn.
	/// </summary>
	void spawnRandomSputnik()
	{
		if (sputnikDelaySpawn >= 10)
		{
			if (sputnikTimer >= sputnikFrequency)
			{
				GameObject go = arrayOfSputniks[Random.Range(0, arrayOfSputniks.Length)];
				Instantiate(go);
				sputnikStartTime = Time.unscaledTime;
				sputnikFrequency = Random.Range(sputnikStartFrequency, sputnikStartFrequency + sputnikStartFrequency / 4);  
			}
			// Measured in unscaled time, so the interval keeps running while timeScale is 0.
			sputnikTimer = Time.unscaledTime - sputnikStartTime;
		}
		else
		{
			sputnikDelaySpawn += Time.deltaTime;
		}
	}

	public void LoadLevel(int levelIndex)
	{
		// Starts loading the scene by build index; the returned operation is not kept.
		Application.LoadLevelAsync(levelIndex);
	}

	/// <summary>
	/// paused mirrors the app's pause state; on resume the Facebook SDK is activated, first
	/// initializing it if needed.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		paused = pauseStatus;

		if (!pauseStatus)
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
			}
			else
			{
				//Handle FB.Init
				FB.Init(() =>
				{
					FB.ActivateApp();
				});
			}
		}
	}
}	
