/*
 * Shows the player's coin balance in a Text. Each balance change is animated as a count from the
 * old value to the new one, with a tick sound per step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerCoinsAmount : MonoBehaviour {

	public static PlayerCoinsAmount Instance;

	void Awake() {
		Instance = this;
	}

	public static int GetPlayerCoinsAmount()
	{
		return StoreAsset.COINS_CURRENCY.GetBalance();
	}

	void Start()
	{
		GetComponent<Text>().text = StoreAsset.COINS_CURRENCY.GetBalance().ToString();
	}


	public void UpdateVisualBalance(int balance, int amountAdded)
	{
		// A newer balance replaces the count still running toward an older one.
		StopAllCoroutines();
		StartCoroutine(CR_UpdateVisualBalance(balance, amountAdded));
	}

	private IEnumerator CR_UpdateVisualBalance(int balance, int amountAdded, float refreshDelayValue = 0.05F)
	{

		// The count starts at the balance before the change. For example, a balance of 230 after
		// adding 100 starts counting from 130.
		int oldBalance = balance - amountAdded;
		int tmpValue = oldBalance;
		if(oldBalance < balance)
		{
			do
			{
				yield return StartCoroutine(GameExtensions.CR_WaitForRealSeconds(refreshDelayValue));

				// Changes above 10 move by a tenth per step, and smaller ones by 1. Integer steps
				// can overshoot: adding 25 from 5 steps by 2 to 31, and the display clamps that to
				// 30.
				if(amountAdded > 10)
				{
					tmpValue += amountAdded/10;
				}
				else
				{
					tmpValue += 1;
				}

				GetComponent<Text>().text = (tmpValue > balance ? balance : tmpValue).ToString();
				GetComponent<AudioSource>().pitch = Random.Range(1.99f, 2.01f);
				GetComponent<AudioSource>().Play();

			} while (tmpValue < balance);
		}
		else if(oldBalance > balance)
		{
			do
			{
				yield return StartCoroutine(GameExtensions.CR_WaitForRealSeconds(refreshDelayValue));

				if(amountAdded*-1 > 10)
				{
					tmpValue -= (amountAdded*-1)/10;
				}
				else
				{
					tmpValue -= 1;
				}
				
				GetComponent<Text>().text = (tmpValue < balance ? balance : tmpValue).ToString();
				GetComponent<AudioSource>().pitch = Random.Range(1.99f, 2.01f);
				GetComponent<AudioSource>().Play();

			} while (tmpValue > balance);
		}

		yield return null;
	}
}
