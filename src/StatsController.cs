/*
 * Writes the distance, best distance and coin labels of the stats view. The distance counts up
 * from 0 in a coroutine, while the other two labels are set at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsController : MonoBehaviour {

	public static StatsController instance;

	public GameObject label_Distance;
	public GameObject label_BestDistance;
	public GameObject label_Points;

	public AudioSource audio;

	public bool suppressLoadingStats;

	/// <summary>
	/// Gets or sets the Distance on Labels_distance
	/// </summary>
	/// <value>The distance.</value>
	public string Distance
	{
		get { return label_Distance.GetComponentInChildren<Text>().text; }
		set { label_Distance.GetComponentInChildren<Text>().text = value; }
	}

	/// <summary>
	/// Gets or sets the Best Distance on Labels_BestDistance
	/// </summary>
	/// <value>The distance.</value>
	public string BestDistance
	{
		get { return label_BestDistance.GetComponentInChildren<Text>().text; }
		set { label_BestDistance.GetComponentInChildren<Text>().text = value; }
	}

	public string Points
	{
		get { return label_Points.GetComponentInChildren<Text>().text; }
		set { label_Points.GetComponentInChildren<Text>().text = "Coins: " + value; }
	}

	void Awake()
	{
		instance = this;
		audio = GetComponent<AudioSource>();
	}

	public bool SetStatsInformation(int distance, int points, int bestDistance)
	{
		// When suppressLoadingStats is set, no label changes and false is returned.
		if (!suppressLoadingStats) {
			StartCoroutine (
				GameExtensions.instance.CR_SmoothUpdateValue (0, distance, 0.08f, delegate(int resultValue) {
				Distance = "Distance: " + resultValue;
			}, audio, 15)
			);
		
			Points = points.ToString ();
			BestDistance = "Best: " + bestDistance;
			return true;
		}

		return false;
	}
	/// <summary>
	/// Called by GarageController's Facebook score handler, which fills in the best distance
	/// separately from SetStatsInformation.
	/// </summary>
	public void SetBestDistance(int v){
		BestDistance = "Best: " + v;
	}
}
