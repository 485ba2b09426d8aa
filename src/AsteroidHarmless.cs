/*
 * Harmless asteroid that falls at a randomized speed, pushed by random downward impulses. When it
 * hits the player it plays a sound, deals a 0.05 hit and vibrates; outside boss fights it also
 * costs 5 score. A static handler keeps the latest theme from AsteroidThemeManager.OnFadeFinished,
 * so every instance enabled after a fade takes that theme's sprite.
 */
using UnityEngine;

public class AsteroidHarmless : MonoBehaviour
{
    public delegate void AsteroidHarmlessEventsHandler();
    public static event AsteroidHarmlessEventsHandler OnAsteroidHit;

    public AudioClip asteroidHarmlessSound;
    public Sprite[] spriteArray;

    private SpriteRenderer spriteRenderer;

    private Transform trans;

    private Rigidbody2D rb;

    public float speed = 10;

    /// <summary>
    /// The X choices are ±1 and the Y choices are both negative, so every impulse pushes downward.
    /// </summary>
    private float[] rndForceDirectionX = new float[2] { -1, 1 };
    private float[] rndForceDirectionY = new float[2] { -2, -1 };

    private float screenWidth;

    #region Sprite Stuff

    private string lastInvisibleBg;

    /// <summary>
    /// Static and shared by all instances; it is written only by the static fade handler.
    /// </summary>
    private static AsteroidTheme newTheme;
    #endregion

    // Use this for initialization
    void Awake()
    {
        trans = transform;
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();

        // Half the view width in world units, e.g. aspect 16:9 and orthographic size 5 give about
        // 8.9.
        screenWidth = Camera.main.aspect * Camera.main.orthographicSize;
    }
    void Start()
    {

        // Jitters x within a quarter of its own value and lowers y by a quarter, e.g. (4, 8)
        // becomes x in [3, 5] and y 6; at x = 0 there is no jitter.
        trans.position = new Vector3(Random.Range(trans.position.x - trans.position.x / 4, trans.position.x + trans.position.x / 4), trans.position.y - trans.position.y / 4, trans.position.z);

        // Speed 10 becomes a value in [10, 12.5].
        speed = Random.Range(speed, speed + speed / 4);

        AsteroidThemeManager.OnFadeFinished += Instance_OnFadeFinished;
    }

    static void Instance_OnFadeFinished(object source, AsteroidThemeEventArgs e)
    {
        newTheme = e.CurrentTheme;
    }

    void OnEnable()
    {
        // newTheme stays null until the first fade finishes, so the prefab sprite is kept until
        // then.
        if (newTheme != null && spriteRenderer.sprite != newTheme.HarmlessAsteroidSprite)
        {
            spriteRenderer.sprite = newTheme.HarmlessAsteroidSprite;
        }
        // Gives x ±1 and y between -7.2 and -2 after the final *2.
        rb.AddForce(new Vector2(rndForceDirectionX[Random.Range(0, rndForceDirectionY.Length)] / 2, rndForceDirectionY[Random.Range(0, rndForceDirectionY.Length)] * Random.Range(1, 1.8f)) * 2, ForceMode2D.Impulse);
        GetComponent<Collider2D>().enabled = true;
    }

    void Update()
    {
        trans.position = new Vector3(trans.position.x, trans.position.y - Time.deltaTime * speed, trans.position.z);

        // Destroyed only once off-screen and below the screenWidth value.
        if (!spriteRenderer.isVisible)
        {
            if (trans.position.y < screenWidth)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.GetComponent<PlayerController>())
        {
            if (OnAsteroidHit != null)
            {
                OnAsteroidHit();
            }
            AudioSource.PlayClipAtPoint(asteroidHarmlessSound, transform.position);
            GetComponent<Collider2D>().enabled = false;
            coll.gameObject.GetComponent<PlayerController>().Hit(0.05f, false);
            if (!GameMechanics.isBossFight)
            {
                GameMechanics.instance.game_PlayerScore -= 5;
                FindObjectOfType<bonusScoreController>().updateGUIScore("-5", transform.position, true);
            }
            Vibration.Vibrate(50);
        }

        // Runs on any collision, player or not; disabling the collider means only the first
        // contact counts.
        rb.AddForce(new Vector2(rndForceDirectionX[Random.Range(0, rndForceDirectionX.Length)], rndForceDirectionY[Random.Range(0, rndForceDirectionY.Length)] * Random.Range(1, 1.8f)) * 2, ForceMode2D.Impulse);
        GetComponent<Collider2D>().enabled = false;

    }
}
