/*
 * Decorative background asteroid that drifts down on unscaled time, so it keeps moving while game
 * time is paused or slowed. It falls faster as the "particles" system's gravity modifier grows.
 * Once it passes below twice the negated half view width, it is recycled to the top at a random x
 * with new speed and spin. A sprite change queued by a theme fade is applied only at that moment,
 * so the swap happens off-screen.
 */
using UnityEngine;

public class BackgroundAsteroid : MonoBehaviour
{
    private Transform trans;

    /// <summary>
    /// Found by tag in Awake, so the scene needs an object tagged "particles" with a
    /// ParticleSystem.
    /// </summary>
    private ParticleSystem bgParticles;

    private SpriteRenderer spriteRenderer;

    //Keeps base speed
    private float baseSpeed;

    //will rotate arbitrarly in time
    [SerializeField]
    private bool isRandomRotationAngle;
    //Private random rotationspeed    
    private float rotationSpeed;

    //Three categories of asteroids
    //Small
    //Medium
    //Large
    private enum AsteroidSpriteType { Small, Medium, Large }

    [SerializeField]
    private AsteroidSpriteType spriteType;

    [SerializeField]
    private float speed = 1;

    #region Sprite change stuff
    private Sprite[] icyAsteroidSprites;
    private Sprite[] hotAsteroidSprites;

    /// <summary>
    /// Static set shared by all instances, indexed by spriteType: Small 0, Medium 1, Large 2.
    /// </summary>
    private static Sprite[] asteroidSprites;
    /// <summary>
    /// Set by the fade handler and cleared after the sprite swap at the next recycle.
    /// </summary>
    private bool spriteChangePending;
    #endregion

    void Awake()
    {
        trans = transform;

        spriteRenderer = GetComponent<SpriteRenderer>();

        bgParticles = GameObject.FindGameObjectWithTag("particles").GetComponent<ParticleSystem>();

    }

    void Start()
    {

        baseSpeed = speed;
        trans.Rotate(new Vector3(trans.rotation.eulerAngles.x, trans.rotation.y, Random.rotation.eulerAngles.z));

        // The integer overload yields a whole number from -10 to 9.
        rotationSpeed = Random.Range(-10, 10);
        // Without a theme manager no sprites are loaded and no change handler is subscribed.
        if (AsteroidThemeManager.Instance != null)
        {
            asteroidSprites = AsteroidThemeManager.GetCurrentTheme.BackgroundAsteroidsSprites;
            AsteroidThemeManager.OnFadeFinished += ChangeAsteroidSprite;
        }

    }

    void OnDestroy()
    {
        // Unsubscribes so the static event does not call into a destroyed object.
        AsteroidThemeManager.OnFadeFinished -= ChangeAsteroidSprite;
    }

    void ChangeAsteroidSprite(object source, AsteroidThemeEventArgs e)
    {
        spriteChangePending = true;
        asteroidSprites = e.CurrentTheme.BackgroundAsteroidsSprites;
    }

    /// <summary>
    /// If the object gets far off the screen, it gets recicled
    /// </summary>
    void Update()
    {
        // With speed 1 and gravity modifier 0 it drops 0.1 units per real second.
        trans.position = new Vector3(trans.position.x, trans.position.y - 0.1f * Time.unscaledDeltaTime * speed - (bgParticles.gravityModifier * Time.unscaledDeltaTime * 2), trans.position.z);

        if (trans.position.y < -(Camera.main.orthographicSize * Camera.main.aspect) * 2)
        {
            resetAsteroid();

            refreshAsteroidTypes();

            rotationSpeed = Random.Range(-10, 10);
        }

        rotate();


    }

    //Rotate the object arbitrarly
    void rotate()
    {
        if (isRandomRotationAngle)
        {
            // Spins at 10 * rotationSpeed degrees per real second, up to 100.
            trans.Rotate(0, 0, rotationSpeed * Time.unscaledDeltaTime * 10);
        }
    }

    void refreshAsteroidTypes()
    {
        if (spriteChangePending)
        {
            spriteRenderer.sprite = asteroidSprites[(int)spriteType];

            spriteChangePending = false;

        }
    }

    //Sets speed to a slightly different value and resets position randomly 
    void resetAsteroid()
    {
        // E.g. baseSpeed 2 gives a speed anywhere in [1, 3].
        speed = Random.Range(baseSpeed - (baseSpeed / 2), baseSpeed + (baseSpeed / 2));

        // The new y is twice the half view width, mirroring the recycle threshold below the view.
        trans.position = new Vector3(Random.Range(-(Camera.main.aspect * Camera.main.orthographicSize), (Camera.main.aspect * Camera.main.orthographicSize)), Camera.main.orthographicSize * Camera.main.aspect * 2, trans.position.z);
    }
}
