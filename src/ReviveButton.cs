/*
 * Runs the revive popup: bar segments turn grey one at a time from the last, each after 0.75 s
 * through CR_WaitForRealSeconds, and when all are grey the window closes unless revive was chosen.
 * ReviveActivate plays a rewarded ad and revives the player if the ad finished. Every other
 * outcome sets game over, and so does destroying the popup without a revive.
 */
using UnityEngine;
using System.Collections;
using FentaTia;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class ReviveButton : MonoBehaviour {

	// Segments of the revive timer bar
	public GameObject[] BarBits;

	public AudioClip ReviveSound;
	[HideInInspector]
	public bool reviveUsed;

	void Awake()
	{
		reviveUsed = false;
	}

	// Use this for initialization
	void Start()
	{
		if (reviveUsed)
			Destroy(gameObject);
		
		GetComponent<AudioSource>().clip = ReviveSound;
		GetComponent<AudioSource>().Play();
		StartCoroutine(ReviveTimer(0.75f));
	}

	void OnDestroy()
	{
		if(!reviveUsed)
			GameMechanics.instance.game_isGameover = 1;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			GetComponent<PopupWindow>().CloseWindow();
	}

	IEnumerator ReviveTimer(float delay)
	{
		for (int i = BarBits.Length - 1; i >= 0; i--)
		{
			yield return StartCoroutine(GameExtensions.CR_WaitForRealSeconds(delay));

			Image image = BarBits[i].GetComponent<Image>();
			image.color = new Color(0.3f ,0.3f, 0.3f, 1);
		}

		yield return StartCoroutine(GameExtensions.CR_WaitForRealSeconds(0.75f));

		if(!reviveUsed)
			GetComponent<PopupWindow>().CloseWindow();

		yield return null;
	}
	
	public void ReviveActivate()
	{
		// Set first so that OnDestroy and the timer leave game over alone; the failure paths then
		// set it through CR_CancelRevive.
		reviveUsed = true;

		if (Advertisement.IsReady("rewardedVideo"))
		{
			GetComponent<AudioSource>().Pause();
			Advertisement.Show("rewardedVideo", new ShowOptions () {
				resultCallback = RewardAfterVideo
			});
		}
		else
		{
			// The coroutine body runs up to its first yield at once, so game over is set before
			// the window closes.
			StartCoroutine(CR_CancelRevive());
			GetComponent<PopupWindow>().CloseWindow();
		}
	}

	private void RewardAfterVideo(ShowResult obj)
	{
		if (obj == ShowResult.Finished)
			PlayerController.instance.Revive();
		else
			StartCoroutine(CR_CancelRevive());

		// Restores normal game speed after the ad.
		Time.timeScale = 1;

		GetComponent<PopupWindow>().CloseWindow();
	}

	public void CancelRevive()
	{
		StartCoroutine(CR_CancelRevive());
	}

	IEnumerator CR_CancelRevive()
	{
		GameMechanics.instance.game_isGameover = 1;
		yield return null;
	}
}
