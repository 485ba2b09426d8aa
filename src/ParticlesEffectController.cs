/*
 * Plays a particle system on unscaled time by stepping it manually every frame, so it keeps
 * animating when Time.timeScale is 0. Awake restarts the simulation; Update only advances it.
 */
using UnityEngine;

public class ParticlesEffectController : MonoBehaviour {

    private ParticleSystem p;

    public bool isOn {
        get {
            // isOn wraps Play and Stop on the cached system.
            return p.isPlaying;
        }
        set {
            if (value)
                p.Play();
            else
                p.Stop();
        }
    }

    float speed
    {
        get
        {
            return p.startSpeed;
        }
        set
        {
            p.startSpeed = value;
        }
    }

    float size
    {
        get
        {
            return p.startSize;
        }
        set
        {
            p.startSize = value;
        }
    }

    void Awake()
    {
        p = GetComponent<ParticleSystem>();
        p.Simulate(Time.unscaledDeltaTime, true, true);
    }

    void Update()
    {
        p.Simulate(Time.unscaledDeltaTime, true, false);
    }

    /// <summary>
    /// Either overload removes the whole object, the second after t seconds.
    /// </summary>
    public void StopEmitting()
    {
        Destroy(gameObject);
    }

    public void StopEmitting(float t)
    {
        Destroy(gameObject, t);
    }
}
