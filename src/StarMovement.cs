using UnityEngine;

public class StarMovement : MonoBehaviour
{
	Transform trans;
	// Movement offset
	public Vector2 offset;
	// Start time
	float startTime;
	// Size of the movement path
	public float rad = 10;
	// Time of travel
	public float travelTime = 5;
	// Speed modifier
	public float speed = 1.2f;

	void Awake()
	{
		trans = transform;
	}

	void Start()
	{
		startTime = Time.time;
	}

	void FixedUpdate()
	{
		float timePassed = Time.time - startTime;

		// x drifts left at speed×0.1 per second and y falls with time^1.2. At t = 5, speed 1.2 and
		// rad 10, that gives x = 4.4 and y ≈ 9.17 before the offset.
		if (timePassed < travelTime)
		{
			trans.position = new Vector3(
				rad / 2 - timePassed * speed * 0.1f + offset.x,
				rad - Mathf.Pow(timePassed, 1.2f) * speed * 0.1f + offset.y,
				trans.position.z
			);
		} else
			Destroy(gameObject);
	}
}
