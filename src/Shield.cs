using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Shield behavior
// Duration is being determined by power up items amount
public class Shield : MonoBehaviour
{
	// Singleton instance
	public static Shield instance;

	// Show shield sound
	public AudioClip ShieldOnSound;
	// Hide shield sound
	public AudioClip ShieldOffSound;

	// Sprite renderer
	SpriteRenderer spriteRenderer;
	// Sounds
	AudioSource audioSource;
	ParticleSystem particles;
	public bool isActive;

	void Awake()
	{
		// The last Shield to run Awake becomes the instance.
		instance = this;
		// Get components
		spriteRenderer = GetComponent<SpriteRenderer>();
		audioSource = GetComponent<AudioSource>();
		particles = GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Activate shield for n seconds and plays sound effect
	/// </summary>
	public void Activate(float duration)
	{
		// Calls made while the shield is already active are ignored; they do not extend its
		// duration.
		if (!isActive)
		{
			StartCoroutine(CR_Activate(duration));
		}
	}

	IEnumerator CR_Activate(float d)
	{
		isActive = true;

		audioSource.clip = ShieldOnSound;
		audioSource.Play();

		// Set invulnerable state to true
		PlayerController.instance.isInvlunerable = true;

		spriteRenderer.color = new Color32(218,246,255,255);
		particles.startColor = new Color32(218,246,255,255);
		particles.Play();
		// The steady phase lasts 75% of d, then the warning phase lasts the length of
		// ShieldOffSound. For d = 8 and a 1 s clip, that is 6 s + 1 s = 7 s of invulnerability.
		yield return new WaitForSeconds(d - d / 4);

		// shield deactivation notification sound
		audioSource.clip = ShieldOffSound;
		audioSource.Play();
		spriteRenderer.color = new Color(1.0f, 0.2f, 0.2f, 0.35f);
		particles.startColor = Color.red;
		yield return new WaitForSeconds(ShieldOffSound.length);
		// Set invulnerable state to false
		PlayerController.instance.isInvlunerable = false;

		particles.Stop();
		// Zero alpha hides the sprite without disabling the renderer.
		spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		isActive = false;
	}
}
