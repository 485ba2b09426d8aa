/*
 * Moves a rocket along a curve from its start toward a target, or toward a random point high above
 * when there is no target. On its first collision it destroys asteroids, damages a boss, or
 * damages a boss part's linked boss. Awake fetches components, randomises speed and limits the
 * rocket's lifetime to its sound clip length; Start plays the sound and runs the CR_FixedUpdate
 * loop. The enabled property pauses movement and particles, and OnDestroy releases the target's
 * lock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FentaTia;
using UnityEngine.UI;
using UnityEngine.Advertisements;

// Handles rocket behaviour

public class Rocket : MonoBehaviour
{
	GameObject _target;
	public GameObject target {
		get { 
			return _target;
		}
		set { 
			_target = value;
			// The target's position is read once here; later moves of the target are not followed.
			targetPosition = target.transform.position;
		}
	}

	// Speed of the rocket
	[SerializeField]
	[Header("Rocket settings")]
	float speed;
	// Amount of damage inflicted on hit
	[SerializeField]
	float damage;
    bool _enabled;

	public bool enabled {
		set {
			// Relies on particles, so Awake must fetch them before it sets enabled.
			if (!value)
				particles.Stop();
			else
				particles.Play();

			_enabled = value;
		}

		get {
			return _enabled;
		}
	}

	// Transform
	Transform trans;
	// Selected target position 
	Vector3 targetPosition;
	// Rigidbody 2d
	Rigidbody2D rb;
	// Sprite renderer component
	SpriteRenderer spriteRenderer;
	// Audio source
	AudioSource audioSource;
	ParticleSystem particles;
    
	public delegate void EventsHandler(GameObject target);

    public static event EventsHandler OnEnemyHit;
    public bool approximateSpeed = true;

    void Awake()
	{
		// Obtain components
		trans = transform;
		spriteRenderer = GetComponent<SpriteRenderer>();
		rb = GetComponent<Rigidbody2D>();
        if(approximateSpeed)
		    speed = UnityEngine.Random.Range(speed - speed / 4, speed + speed / 4);
        audioSource = GetComponent<AudioSource>();
		particles = GetComponentInChildren<ParticleSystem>();

		enabled = true;
		// The rocket lives no longer than its launch sound.
		Destroy(gameObject, audioSource.clip.length);
	}
	// Use this for initialization
	void Start()
	{
		PlaySoundEffect();
		StartCoroutine(CR_FixedUpdate());
	}

	IEnumerator CR_FixedUpdate(float duration = 1)
	{
		float t = 0;

		Vector3 startPos = trans.position;
		// Random control point for the Bezier curve, up to two camera widths up or down.
		Vector3 cp = new Vector3(UnityEngine.Random.Range(-GameExtensions.cameraWidth, GameExtensions.cameraWidth),
			UnityEngine.Random.Range(-GameExtensions.cameraWidth * 2, GameExtensions.cameraWidth * 2));

		// Main loop
		while (true) {
			if (enabled)
			{
				// If no target - create random pos.
				if (target.IsNull() && targetPosition == Vector3.zero)
				{
					targetPosition = new Vector3(UnityEngine.Random.Range(-GameExtensions.cameraWidth,
					                             GameExtensions.cameraWidth), GameExtensions.cameraWidth * 3, transform.position.z);
				}

				// t grows by deltaTime times speed at each physics step, so with duration 1 the
				// curve parameter reaches 1 after 1/speed seconds and keeps growing after that.
				transform.position = GeekyExtensions.CalculateBezierPoint(t / duration, startPos, targetPosition, cp);

				rb.AddForce(targetPosition * speed);
				Quaternion newRotation = Quaternion.LookRotation(trans.position - targetPosition, Vector3.forward);
				newRotation.x = 0.0f;
				newRotation.y = 0.0f;
                // A Slerp factor of t*100 reaches 1 once t is 0.01, so from then on the rotation
                // jumps straight to the computed one.
                trans.rotation = Quaternion.Slerp(trans.rotation, newRotation, t*100);
			}

			t += Time.deltaTime * speed;
			yield return new WaitForFixedUpdate();
		}
	}

	void OnDestroy()
	{
		// Unlocks the asteroid so it can be targeted again.
		if (target != null)
			target.GetComponent<Asteroid>().isLocked = false;
	}

    void PlaySoundEffect()
    {
		audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        audioSource.Play();
    }

	// Stop the rocket when it enters a black hole
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.tag == "blackHole")
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Flying rockets collision detect
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (OnEnemyHit != null)
		{
			// Fires for every collision, before the tag checks.
			OnEnemyHit(coll.gameObject);
		}

		// Make damage for enemies
		if (coll.gameObject.tag == "asteroid" || coll.gameObject.tag == "asteroid_large")
		{
			Asteroid asteroidScript = coll.gameObject.GetComponent<Asteroid>();

			asteroidScript.KillAsteroid(true);
		}
		else if (coll.gameObject.tag == "boss")
		{
			(coll.gameObject.GetComponent(typeof(MonoBehaviour)) as Boss).BossHit(damage * 0.005f);
			// Boss damage is scaled down: a damage of 100 deals 0.5.
			Instantiate(GameMechanics.instance.explosion_small, trans.position, Quaternion.identity);
		}
        else if (coll.gameObject.GetComponent<BossPart>())
        {
            coll.gameObject.GetComponent<BossPart>().linkedBoss.BossHit(damage * 0.005f);
            Instantiate(GameMechanics.instance.explosion_small, trans.position, Quaternion.identity);
        }

        // Disable collider so rocket cannot hit multiple objects
        GetComponent<PolygonCollider2D>().enabled = false;
		// Particle emission stops along with the hidden sprite during the 0.1 s before
		// destruction.
		particles.enableEmission = false;

		// Make rocket invisible
		spriteRenderer.enabled = false;

		// Destroy the rocket shortly after the hit
		Destroy(gameObject, 0.1f);
	}
}
