/*
 * Each interval, drops a random scrap piece with a 30% chance and then moves to a random x.
 * Intervals after the first fall between baseFrequency and one eighth more, which is 15 to 16.875
 * s by default.
 */
using UnityEngine;
using System.Collections;

public class ScrapMetalSpawner : MonoBehaviour {

	public GameObject[] scrapMetal;
	public float approximateFrequency = 15;
	Transform trans;

	void Awake()
	{
		trans = transform;
	}

	void Start()
	{
		StartCoroutine(CR_SpawnScrapMetal(approximateFrequency));
	}

	void RandomizePosition()
	{
		GameStaticExtensions.RandomXPos(trans);
	}

	IEnumerator CR_SpawnScrapMetal(float baseFrequency)
	{
		float t = 0;
		float freq = baseFrequency;

		while (true)
		{
			if (t >= freq)
			{
				if (UnityEngine.Random.Range(0f, 1f) > 0.7f)
				{
					Instantiate(scrapMetal[UnityEngine.Random.Range(0, scrapMetal.Length)],
						trans.position, Quaternion.identity);
				}

				RandomizePosition();
				freq = UnityEngine.Random.Range(baseFrequency, baseFrequency + baseFrequency / 8);
				t = 0;
			}

			// Uses per-frame scaled time, so the count stops while timeScale is 0.
			t += Time.deltaTime;
			yield return null;
		}
	}

}
