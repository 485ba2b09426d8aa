using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using FentaTia;

// Bonus item spawner. Currently works on randoms. Randonly chooses lenght between spawnings.

public class BonusSpawner : MonoBehaviour
{
	// Singleton instance
	public static BonusSpawner instance;
	// Transform
	Transform trans;
	// Prefabs
	public GameObject[] bonusItems;
	/// <summary>
	/// Start appends to this list, so it must exist. Only items whose power-up amount is above zero
	/// are added.
	/// </summary>
	public List<GameObject> activeBonusItems;
	[HideInInspector]
	public bool holdBonusSpawn;

	// Timer start time defintion
	float startTime;
	// Start time between spawns
	public float timerFrequency { get; set; }
	public float startTimerFrequency { get; private set; }
	// Timer
	float timer;

	public GameObject missileBonusItem;
	public GameObject repairBonusItem;
	public GameObject nuclearBonusItem;

	void Awake()
	{
		instance = this;
		trans = transform;
	}
	// Use this for initialization
	void Start()
	{
		InitializeActiveItems(bonusItems);
		// Set position accoring to ratio
		trans.position = new Vector3(0, Camera.main.aspect * Camera.main.orthographicSize * 2.2f, trans.position.z);

		startTimerFrequency = 15;
		timerFrequency = GameMechanics.isBossFight ? 7 : startTimerFrequency;

		startTime = Time.time;
	}
	// Update is called once per frame
	void Update()
	{
		// Override frequency during boss fight
		if (GameMechanics.isBossFight)
		{
			// Boss fights force a 7 s interval every frame.
			timerFrequency = 7;
		}

		// Depending on time spawn the item
		if (timer >= timerFrequency)
		{
			startTime = Time.time;
			spawnBonusItem();

			// Set timer frequency to random value
			if (!GameMechanics.isBossFight)
			{
				// With startTimerFrequency 15 this draws 15 to 20. That is always above 7.5, so
				// the result is 13.5 to 18.5.
				timerFrequency = UnityEngine.Random.Range(startTimerFrequency,
					startTimerFrequency + startTimerFrequency / 3);

				// Keep increasing or decreasing bonus frequency
				if (timerFrequency > startTimerFrequency / 2)
					timerFrequency -= startTimerFrequency / 10;
				else
					timerFrequency += startTimerFrequency / 3;
			}
		}

		// Update timer
		timer = Time.time - startTime;
	}

	private void InitializeActiveItems(GameObject[] arrayOfItems)
	{
		for (int i = 0; i < arrayOfItems.Length; i++)
		{
			BonusItem bonusItem = arrayOfItems[i].GetComponent<BonusItem>();
			if (GameExtensions.GetPowerUpItemAmount(bonusItem.itemId) > 0)
				activeBonusItems.Add(arrayOfItems[i]);
		}
	}

	private void spawnBonusItem()
	{
		if (!holdBonusSpawn)
		{
				
			// Half the screen width in world units, keeping items 1 unit from each edge.
			float screenWidth = Camera.main.orthographicSize * Screen.width / Screen.height;
			transform.position = new Vector3(
				UnityEngine.Random.Range(-screenWidth + 1, screenWidth - 1),
				transform.position.y
			);

			// No item is picked when no power-up is owned. The item is picked even in boss
			// fights for the repair check below.
			GameObject itemToSpawn = activeBonusItems.Count > 0 ? activeBonusItems[UnityEngine.Random.Range(0, activeBonusItems.Count)] : null;

			if (!GameMechanics.isBossFight)
			{
				if (itemToSpawn != null)
					GameStaticExtensions.Spawn(itemToSpawn, trans.position, Quaternion.identity, false);
			}
			else
			{
				// 1% chance of a nuclear item during a boss fight; otherwise a missile.
				if (UnityEngine.Random.Range(0f, 1f) > 0.99f)
				{
					GameStaticExtensions.Spawn(nuclearBonusItem, trans.position, Quaternion.identity, false);
				}
				else
					GameStaticExtensions.Spawn(missileBonusItem, trans.position, Quaternion.identity, false);

			}
				
			// Spawning extra repair kit
			if (PlayerController.instance.HP <= PlayerController.instance.BaseHP - (PlayerController.instance.BaseHP / 3)
				&& (itemToSpawn == null || itemToSpawn.GetComponent<BonusItem>().bonusType != BonusItem.bonusItemType.repair))
				GameStaticExtensions.Spawn(repairBonusItem,
				                           new Vector3(trans.position.x, trans.position.y + 1, trans.position.z),
				                           Quaternion.identity, false);

		}
    }
}
