/*
 * A theme layer shown through its SpriteRenderer. The enabled property toggles the renderer, and
 * StartPlanet instantiates the optional star object at most once. StartFade runs a coroutine that
 * lowers the sprite's alpha step by step, then disables the theme and raises the static
 * OnFadeFinished event. The serialized prefabs, sprites and duration overrides are exposed
 * read-only for other classes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FentaTia;

public class AsteroidTheme : MonoBehaviour
{
    public Transform trans;

    [SerializeField] private GameObject[] asteroidsPrefabs;
    [SerializeField] private Sprite harmlessAsteroidSprite;
    [SerializeField] private Sprite[] backgroundAsteroids;
    [SerializeField] private Sprite asteroidPart;
    [SerializeField] private GameObject star;
    [SerializeField] private float themeDurationOverride;
    [SerializeField] private float fadeTimeOverride;

    private bool starInstantiated = false;
    private bool _enabled = false;
    
    public float ThemeDurationOverride { get { return themeDurationOverride; } }
    public float FadeTimeOverride { get { return fadeTimeOverride; } }
    public GameObject[] AsteroidsPrefabs { get { return asteroidsPrefabs; } }
    public Sprite HarmlessAsteroidSprite { get { return harmlessAsteroidSprite; } }
    public Sprite[] BackgroundAsteroidsSprites { get { return backgroundAsteroids; } }
    public Sprite AsteroidPart { get { return asteroidPart; } }
	
    /// <summary>
    /// This property hides the inherited enabled and switches only the SpriteRenderer, so the
    /// component itself keeps running.
    /// </summary>
    public bool enabled
    {
        get { return _enabled; }
        set
        {
            _enabled = value;
            if (_enabled)
            {
	        GetComponent<SpriteRenderer>().enabled = true;
	     }
            else
            {
                GetComponent<SpriteRenderer>().enabled = false;
            }
        }
        
    }

    public void StartPlanet()
    {
        if (!star.IsNull() && !starInstantiated)
        {
            Instantiate(star);
            starInstantiated = true;
        }
    }

    public void StartFade(float speedMultiplier = 1f)
    {
        StartCoroutine(Fade(speedMultiplier));
    }

    IEnumerator Fade(float speedMultiplier)
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        float spriteAlpha = spriteRenderer.color.a;
        // Alpha drops by 0.005 times speedMultiplier per step, with a 0.01 s wait after each. At
        // multiplier 1 this is about 200 steps, so at least two seconds. The multiplier must be
        // positive for the loop to end.
        for (float i = 1.0f; i >= 0f; i = i - 0.005f * speedMultiplier)
        {
            spriteAlpha = i;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, spriteAlpha);
            yield return new WaitForSeconds(0.01f);
        }

        enabled = false;
        // Raising the event directly needs at least one subscriber, which the theme manager adds
        // in its Start.
        OnFadeFinished(this, new AsteroidThemeEventArgs(this));
    }

    public static event AsteroidThemeEventHandler OnFadeFinished;
    
    void Awake()
    {
        trans = transform;
    }
}
