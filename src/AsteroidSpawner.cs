/*
 * Drops asteroids, harmless debris and occasional black holes from a point above the screen,
 * moving between lanes taken from SimpleLanes. Awake builds the lanes. Start places the spawner
 * and starts the SlowUpdate coroutine, which counts ticks up to spawnRate and then runs CR_Spawn.
 * Each spawn lowers spawnFrequency so waves come faster. A theme fade swaps the obstacle prefabs
 * and slows spawning, and SetRandomPosition moves the spawner to a different lane after each
 * spawn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FentaTia;

public class AsteroidSpawner : MonoBehaviour
{
	public static AsteroidSpawner instance;
	Transform trans;

	// Is spawner active?
	[Space(15)]
	public bool enabled;

	public Vector2 speedMultiplerRange;

	[Header("Misc settings:")]
	public GameObject AsteroidParts;

	// Stores available prefabs	
	GameObject[][] asteroidsCollection;

	// Harmless asteroid prefab
	public GameObject asteroidHarmless;

	// Spawn frequency in seconds
	float spawnFrequency;
	// Spawn frequency in seconds
	float baseSpawnFrequency;
	// Spawn timer
	public float spawnTimer { get; set; }
	// Blackhole prefab
	public GameObject blackHolePrefab;
	public float spread { get; set; }
	// Availiable asteroids
	public GameObject[] obstacles;

	// Last blackhole appearence time
	float blackholeLastTime;

	// Indicates if blackhole has appeared
	bool hasBlackHoleAppeared;

	[Header("Spawner settings:")]
	public float decreaseStepValue = 5;
	public float blackHoleSpawnRate = 40; // seconds
	public int maxObstaclesLimit = 5;
	public float maxAsteroidSpeed = 120;
	public SimpleLanes simpleLanes { get; private set; }
	[Header("Local Speed Multiplier")]
	[Tooltip("Base acceleration speed formula is: (LSM * R)\nWhere R - is a random value in the range of speed multiplier range values.")]
	public float LSM = 1;
	public float MaxLSM = 70;
	public string lastInvisibleBg { get; set; }
	float lastXPos { get; set; }

	void Awake()
	{
		// Each Awake overwrites the shared instance, so the last spawner to wake is the one other
		// scripts reach.
		instance = this;
		trans = transform;
		// Built in Awake so that Start methods, here and in other spawners, find the lane lists
		// already filled.
		simpleLanes = new SimpleLanes();
		simpleLanes.Initialize(Camera.main);
	}

	public void EnableDelayed(float delay)
	{
		StartCoroutine(CR_EnableDelayed(delay));
	}

	IEnumerator CR_EnableDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Sets this class's own enabled field, which is the flag SlowUpdate checks before
		// spawning.
		enabled = true;
	}

	// Use this for initialization
	void Start()
	{
		AsteroidThemeManager.OnFadeFinished += Instance_OnFadeFinished;

		// Starts on a random lane, at a height of three times the camera's half width.
		transform.position = new Vector3(
			simpleLanes.lineList[UnityEngine.Random.Range(0, simpleLanes.lineList.Count)].XPosition,
			Camera.main.aspect * Camera.main.orthographicSize * 3,
			transform.position.z
		);

		// Counted in SlowUpdate ticks, not seconds, since each tick adds 3 to spawnTimer; with 330
		// the first spawnRate falls between 165 and 330, that is 55 to 110 ticks.
		spawnFrequency = 330;
		baseSpawnFrequency = spawnFrequency;
		spawnTimer = 0;

		spread = Camera.main.aspect * Camera.main.orthographicSize;

		spawnRate = UnityEngine.Random.Range(spawnFrequency - spawnFrequency / 2, spawnFrequency);

		StartCoroutine(SlowUpdate());
	}

	private void Instance_OnFadeFinished(object source, AsteroidThemeEventArgs e)
	{
		obstacles = e.CurrentTheme.AsteroidsPrefabs;
		// A new theme both swaps the prefab set and lengthens the spawn interval by 50.
		spawnFrequency += 50;
	}

	void OnDestroy()
	{
		AsteroidThemeManager.OnFadeFinished -= Instance_OnFadeFinished;
	}

	/// <summary>
	/// Now spawn rate whould be picked up randomly within a range.
	/// </summary>
	public float spawnRate { get; set; }

	IEnumerator SlowUpdate(float startDelay = 3)
	{
		yield return new WaitForSeconds(startDelay);

		// The loop runs until the player object is gone, and it spawns only while the game is
		// unpaused and the score is positive.
		while (PlayerController.instance)
		{
			if (enabled && Time.timeScale > 0 && GameMechanics.instance.game_PlayerScore > 0)
			{
				if (spawnTimer < spawnRate)
				{
					spawnTimer += 3;
				}
				else
				{
					yield return StartCoroutine(CR_Spawn());

					// Keep increasing asteroid frequency
					if (!GameMechanics.isBossFight)
					{
						spawnRate = UnityEngine.Random.Range(spawnFrequency - spawnFrequency / 2, spawnFrequency);

						// spawnFrequency steps down by decreaseStepValue until it is no longer
						// above 80, then jumps to a third of the start value; with 5 and 330 it
						// reaches 80 after 50 spawns, becomes 110, and falls from 110 again.
						if (spawnFrequency > 80)					
							spawnFrequency -= decreaseStepValue;						
						else						
							spawnFrequency = baseSpawnFrequency / 3;						
					}

					spawnTimer = 0;
				}
			}

			yield return new WaitForSeconds(0.005f); // up to 200 ticks per second (1 / 0.005)
		}
	}

	/// <summary>
	/// Spawns an obstacle.
	/// </summary>
	IEnumerator CR_Spawn(bool isRandomType = true, int asteroidType = 0)
	{
		float RandomValue = UnityEngine.Random.Range(0f, 1f);
		// Nothing spawns while maxObstaclesLimit Asteroid objects exist, and the spawner then
		// stays on its lane.
		if (FindObjectsOfType<Asteroid>().Length < maxObstaclesLimit)
		{
			// With isRandomType the upper bound becomes the array length, so any prefab may be
			// picked; otherwise only indices below asteroidType can be.
			if (isRandomType)
				asteroidType = obstacles.Length;

			GameObject obstacle = obstacles[UnityEngine.Random.Range(0, asteroidType)];
			// A black-hole prefab drawn from the theme is rerolled once, and the reroll can land
			// on it again.
			if (obstacle.gameObject.tag == "blackHole")
			{
				obstacle = obstacles[UnityEngine.Random.Range(0, asteroidType)];
			}

			// While two large asteroids or a black hole are present, only the first two prefabs
			// are used, and at a spawnFrequency of 100 or less the interval grows by 15.
			if (GameObject.FindGameObjectsWithTag("asteroid_large").Length >= 2 || GameObject.FindGameObjectsWithTag("blackHole").Length >= 1)
			{
				obstacle = obstacles[UnityEngine.Random.Range(0, 2)];
				spawnFrequency += spawnFrequency <= 100 ? 15 : 0;
			}

			// Random.Range(0, 1) on ints returns 0, so this body runs once per spawn.
			for (int i = 0; i <= UnityEngine.Random.Range(0, 1); i++)
			{
				// spawning extra harmless orbital bits
				if (RandomValue > 0.5f)
				{
					GameStaticExtensions.Spawn(asteroidHarmless, trans.position, Quaternion.identity, false);
				}
			}

			// Example with MaxLSM 70: once 70 seconds have passed since level load, LSM becomes
			// 70; the next spawn cuts it to 17.5, the one after clamps it back to 70, and so on.
			if (LSM >= MaxLSM)
				LSM = MaxLSM / 4;
			else
				LSM = Mathf.Clamp(Time.timeSinceLevelLoad, 0.1f, MaxLSM);

			// During a boss fight only Orbital asteroids are placed.
			if (!GameMechanics.isBossFight || obstacle.GetComponent<Asteroid>().asteroidType == Asteroid.AsteroidType.Orbital)
			{
				// some weight to random position get closer to the player
				if (RandomValue > 0.4f)
					trans.position = new Vector3(PlayerController.instance.transform.position.x, trans.position.y, trans.position.z);

				// A RandomValue above 0.8 also passes the 0.4 and 0.5 checks, so a black hole
				// always comes aligned with the player and with a harmless piece, and at most one
				// comes every blackHoleSpawnRate seconds.
				if (Time.time > blackholeLastTime + blackHoleSpawnRate
					&& !GameMechanics.isBossFight
					&& RandomValue > 0.8f)
				{
					obstacle = blackHolePrefab;
					// Update blackholes timer
					blackholeLastTime = Time.time;
				}

				// Placed two units below the spawner; the two-argument Vector3 leaves z at 0.
				GameStaticExtensions.Spawn(obstacle, new Vector3(trans.position.x, trans.position.y - 2), Quaternion.identity, false);
			}

			SetRandomPosition();
		}

		yield return null;
	}

	/// <summary>
	/// Rerolls until the lane differs from the last one, so it needs at least two lanes; lastXPos
	/// starts at 0, the x of lane index 0, so the first move never picks the centre lane.
	/// </summary>
	void SetRandomPosition()
	{
		float xposition = simpleLanes.lineList[UnityEngine.Random.Range(0, simpleLanes.lineList.Count)].XPosition;
		while (xposition == lastXPos)
		{
			xposition = simpleLanes.lineList[UnityEngine.Random.Range(0, simpleLanes.lineList.Count)].XPosition;
		}
		lastXPos = xposition;
		trans.position = new Vector3(xposition, trans.position.y, trans.position.z);
	}

}
