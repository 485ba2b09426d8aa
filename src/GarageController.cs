/*
 * Runs the garage screen. One inner panel slides between the garage view and the stats view, and
 * the class also handles the back key and the start button. OpenStats and OpenGarage either jump
 * the panel offset at once or animate it through SetWindow and CR_WindowLerpMove. While a slide
 * runs, WindowIsMoving blocks any new one. Switching to stats loads the statistics once per
 * instance. ButtonStart keeps a PlayerPrefs count of starts that skipped power-ups and, when that
 * count is high enough, shows a power-ups window instead of loading the level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GarageController : MonoBehaviour 
{
	public static GarageController instance;
	public GameObject windowPowerupsPrefab;
 
	/// <summary>
	/// Canvas width.
	/// </summary>
	[HideInInspector]
	public float canvasWidth;

	FBScore fbscore;

	AudioSource audio;

	[HideInInspector]
	public enum GarageWindowState
	{
		none,
		stats,
		garage
	}

	GarageWindowState _ActiveWindow;

	/// <summary>
	/// Kept in a field so that OnDestroy can remove the same delegate from the static FBScore
	/// event.
	/// </summary>
	private FBScore.FBScoreEventHandler fbScoreLoadedDelegate = delegate (int score) {
		StatsController.instance.SetBestDistance (score);
	};

	public bool WindowIsMoving {
		get;
		private set;
	}

	public bool statsLoaded {
		get;
		set;
	}

	void Awake ()
	{
		instance = this;
		audio = GetComponent<AudioSource>();
		ActiveWindow = GarageWindowState.none;
	}

	void Start ()
	{
		canvasWidth = GameObject.FindWithTag("Canvas").GetComponent<RectTransform>().rect.width;

		fbscore = new FBScore ();

	}


	/// <summary>
	/// Updates once each frame.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(!FindObjectOfType<PopupWindow>())
			{
				if(ActiveWindow == GarageWindowState.stats)
				{
					OpenGarage();
				}
				else
				{
					Application.LoadLevelAsync(1);
				}
			}
		}
	}

	void OnDestroy()
	{
		
		FBScore.OnScoreDataLoaded -= fbScoreLoadedDelegate;
	}

	/// <summary>
	/// Gets the window state currently active. Loads stats once the stats window is open.
	/// </summary>
	/// <value>The state of the active window.</value>
	public GarageWindowState ActiveWindow{

		get {
			return _ActiveWindow;
		}
		protected set{
			if(!statsLoaded && value == GarageWindowState.stats){
				
				int FBscore = 0;
				if(FB.IsLoggedIn) {
					// The new FBScore is not kept, and FBscore stays 0 here. The best score
					// arrives later through OnScoreDataLoaded and fbScoreLoadedDelegate.
					new FBScore ();
					FBScore.OnScoreDataLoaded += fbScoreLoadedDelegate;
				}else{
					FBscore = GameExtensions.GetPlayerScore (true);
				}
				int GMPoints = 0;
				// Adds the coins earned in a running game, if one exists, to the stored coin
				// balance.
				if(GameMechanics.instance != null)
					GMPoints = GameMechanics.instance.game_PlayerPoints;
				
				StatsController.instance.SetStatsInformation (
					GameExtensions.GetPlayerScore (false),
					StoreAsset.COINS_CURRENCY.GetBalance () + GMPoints,
					FBscore
				);

				statsLoaded = true;
			}

			_ActiveWindow = value;
		}
	}

	public void OpenStats (bool switchImmediately = false)
	{
		canvasWidth = GameObject.FindWithTag("Canvas").GetComponent<RectTransform>().rect.width;

		if (switchImmediately)
		{
			// An offset of one canvas width shows the stats view, and an offset of zero shows the
			// garage view.
			SetInnerOffset (new Vector2 (canvasWidth, 0f));
			ActiveWindow = GarageWindowState.stats;
		}
		else
		{
			SetWindow (GarageWindowState.stats);
		}
	}

	public void OpenGarage (bool switchImmediately = false)
	{
		canvasWidth = GameObject.FindWithTag("Canvas").GetComponent<RectTransform>().rect.width;

		if (switchImmediately) {
			SetInnerOffset (new Vector2 (0f, 0f));
			ActiveWindow = GarageWindowState.garage;
		} else {
			SetWindow (GarageWindowState.garage);
		}
	}

	protected void SetWindow (GarageWindowState window, bool muteSound = false)
	{
		if (!WindowIsMoving) 
		{
			if(audio.clip && !muteSound)
			{
				audio.Play ();
			}

			if (window == GarageWindowState.stats) {
				StartCoroutine (CR_WindowLerpMove (new Vector2 (0, 0), new Vector2 (canvasWidth, 0), 0.25f));
			} else {
				StartCoroutine (CR_WindowLerpMove (new Vector2 (canvasWidth, 0), new Vector2 (0, 0), 0.25f));
			}

			ActiveWindow = window;
		}
	}

	IEnumerator CR_WindowLerpMove(Vector2 start, Vector2 end, float time = 0.25f)
	{
		float elapsedTime = 0F;
		SetInnerOffset (start);

		while(elapsedTime < time)
		{
			WindowIsMoving = true;
			// Squaring the progress eases the slide in. Halfway through the time, 0.125 s of 0.25
			// s, t is 0.25.
			float t = (elapsedTime / time);
			t = t*t;
			SetInnerOffset(Vector2.Lerp(start, end, t));
			elapsedTime += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}

		// The loop can end before t reaches 1, so the final offset is set directly.
		if(GetInnerOffset()[0].x != end.x)
			SetInnerOffset (end);
		WindowIsMoving = false;
	}

	private void SetInnerOffset(Vector2 value)
	{
		// Index 1 is the first child RectTransform, because GetComponentsInChildren lists this
		// object's own first.
		GetComponentsInChildren<RectTransform>()[1].offsetMax = value;
		GetComponentsInChildren<RectTransform>()[1].offsetMin = value;
	}

	private Vector2[] GetInnerOffset()
	{
		Vector2 min = GetComponentsInChildren<RectTransform>()[1].offsetMin;
		Vector2 max = GetComponentsInChildren<RectTransform>()[1].offsetMax;

		Vector2[] values = {min, max};

		return values;
	}

	public static void ResetBonusIgnoredCounter()
	{
		PlayerPrefs.SetInt("bonusesignored", 0);
	}

	public void ButtonStart(int levelIndex)
	{
		// After more than two skipped starts, the power-ups window appears instead of the level,
		// and the count resets.
		if(PlayerPrefs.GetInt("bonusesignored") > 2)
		{
			GameStaticExtensions.Spawn(windowPowerupsPrefab, true);
			PlayerPrefs.SetInt("bonusesignored", 0);
		}
		else
		{
			SceneManager.LoadSceneAsync(levelIndex);
			// A start counts as skipping bonuses only if the power-ups category was never opened
			// and the player has more than 50 coins.
			if(CategoryController.wasPowerupsSelected == false && StoreAsset.COINS_CURRENCY.GetBalance() > 50)
			{
				
				PlayerPrefs.SetInt("bonusesignored", PlayerPrefs.GetInt("bonusesignored")+1);
				
			}
		}
	}
}
