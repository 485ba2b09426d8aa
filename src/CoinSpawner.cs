using System;
using System.Linq;
using UnityEngine;
using FentaTia;

/// <summary>
/// Spawns n amount of coins
/// </summary>
public class CoinSpawner : MonoBehaviour
{
	public static CoinSpawner Instance;
	Transform trans;
	// Prefabs
	public GameObject pointsRewardPrefab;
	int stars_created;

	/// <summary>
	/// timer, timer2 and timer3 hold absolute Time.time deadlines, so the first series starts 10 s
	/// into the level.
	/// </summary>
	float tmr = 10; // time in seconds between spawns
	int spawn_count = 2;
	public float spawningDistance = 0.2f; // time in seconds between coins of one series

	float timer = 10; // starting time in seconds before spawning stars
	float timer2 = 5; // changing spawn_count and position parameters

	float timer3;
	bool dirRight;

	int moveType = 1;

	// Coin prefab in use
	GameObject coin;
	public GameObject coinPrefab;
	public GameObject steampunkCoinPrefab;

	void Awake()
	{
		Instance = this;

		trans = transform;
	}

	void Start()
	{
		coin = coinPrefab;
		if (PlayerController.instance.ShipType == 7)
			coin = steampunkCoinPrefab;

		updatePosition();
		moveType = UnityEngine.Random.Range(0, 2);
	}


	void Update()
	{
		SpawnerMovement(moveType);

		if (Time.time > timer)
		{
			if (Time.time > timer2)
			{
				// Integer range: 2 to 6 coins per series.
				spawn_count = UnityEngine.Random.Range(2, 7);
				timer2 = Time.time + UnityEngine.Random.Range(4.0f, 5.0f);
				moveType = UnityEngine.Random.Range(0,2);
			}
			
			if (Time.time > timer3)
			{
				GameStaticExtensions.Spawn(coin, trans.position, Quaternion.identity, false);
				// Coins in one series are spaced spawningDistance seconds apart.
				timer3 = Time.time + spawningDistance;
				stars_created++;
				
				if (stars_created == spawn_count)
				{
					stars_created = 0;
					timer = Time.time + tmr;
					// Cause to change movement type
					canMove = true;
				}
			}	
		}
	}

    bool canMove;
	// Changes vertical/horizontal position with the respect to the camera's viewport
	void updatePosition()
	{
        // Depends on AsteroidSpawner.instance having built its lanes. Coins use only the odd big
        // lanes.
        trans.position = new Vector3(
            AsteroidSpawner.instance.simpleLanes.bigLaneList[UnityEngine.Random.Range(0, AsteroidSpawner.instance.simpleLanes.bigLaneList.Count)].XPosition,
            trans.position.y,
            trans.position.z
            );
	}

	void SpawnerMovement(int type = 0)
	{
		// spawner horisontal movement
		if (type == 0)
			trans.position = new Vector3(
				Mathf.Sin(Time.time) * ((Camera.main.aspect * Camera.main.orthographicSize) - (Camera.main.aspect * Camera.main.orthographicSize) / 8),
				trans.position.y,
				trans.position.z
			);
		else if (type == 1 && canMove)
		{
			// Move type 1 jumps to a new lane once per finished series.
			updatePosition();
			canMove = false;
		}
	}

}
