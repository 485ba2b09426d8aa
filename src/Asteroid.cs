/*
 * Moves a falling, spinning asteroid down the screen and settles its two kinds of contact. A
 * trigger contact with the shield while the player is invulnerable destroys it for +10 score. A
 * physical collision with a vulnerable player raises OnAsteroidHit, damages the player according
 * to asteroid size and destroys it for -10. Each enable raises speed from shared spawner settings
 * unless a boss fight is on. The object removes itself 10 seconds after Start, or earlier once it
 * falls below twice the negated camera width value.
 */
using UnityEngine;


public class Asteroid : MonoBehaviour
{
    #region events

    public delegate void AsteroidEventsHandler();
    /// <summary>
    /// Static, so one subscription hears hits from every asteroid; it is raised before the player
    /// takes damage.
    /// </summary>
    public static event AsteroidEventsHandler OnAsteroidHit;

    #endregion

    #region enums
    /// <summary>
    /// Damage on a player hit follows this type: small deals 0.25, medium 0.5, and both big and
    /// Orbital fall through to 1.
    /// </summary>
    public enum AsteroidType { small, medium, big, Orbital }
    #endregion

    #region vars
    private Transform trans;
    private PolygonCollider2D collider2D;

    public bool fixedSpeed;

    public bool isRandomRotationAngle;
    private float rotationResult;
    /// <summary>
    /// Holds -rotationSpeed and +rotationSpeed; a random pick sets the spin direction, and rotate
    /// multiplies by rotationSpeed again, so rotationSpeed 2 spins at 4 degrees per second either
    /// way.
    /// </summary>
    private float[] rotationArray;

    private Transform targetFollow;

    public AsteroidType asteroidType;

    public bool asteroidPlayerGravity = true;

    public float speed = 1, rotationSpeed = 1;

    public float smoothTime = 0.3f;

    public float scaleMultiplier = 3;

    public bool isLocked { get; set; }

    public bool isAbsorbing { get; set; }
    #endregion

    #region methods

    void Awake()
    {
        trans = transform;
        collider2D = GetComponent<PolygonCollider2D>();
    }

    void Start()
    {
        rotationArray = new float[2] { -rotationSpeed, rotationSpeed };
        rotationResult = rotationArray[UnityEngine.Random.Range(0, 2)];

        // Destroys the object after 10 seconds whether or not it has left the screen.
        Destroy(gameObject, 10);
    }

    void OnEnable()
    {
        if (!GameMechanics.isBossFight)
        {
            // Speed grows only while under the spawner maximum, e.g. speed 1, LSM 2 and range
            // (1,3) give a new speed between 3 and 7.
            if (speed < AsteroidSpawner.instance.maxAsteroidSpeed)
            {
                speed += AsteroidSpawner.instance.LSM * UnityEngine.Random.Range(AsteroidSpawner.instance.speedMultiplerRange.x, AsteroidSpawner.instance.speedMultiplerRange.y);
            }
        }
        // Also runs during boss fights: on reaching the maximum, LSM is halved on the shared
        // spawner, which slows growth for all later asteroids, and this one loses 25, e.g. max 30
        // and speed 31 leave 6.
        if (speed >= AsteroidSpawner.instance.maxAsteroidSpeed)
        {
            AsteroidSpawner.instance.LSM = AsteroidSpawner.instance.LSM / 2;
            speed -= 25;
        }

        // On the first enable OnEnable runs before Start, so the array is still null and Start
        // picks the direction instead.
        if (rotationArray != null)
        {
            rotationResult = rotationArray[UnityEngine.Random.Range(0, 2)];
        }

        // Re-enables the collider that KillAsteroid switched off.
        GetComponent<PolygonCollider2D>().enabled = true;

        isLocked = false;
    }

    void Update()
    {
        // Falls at 0.1 * speed units per second; while absorbing it stops falling but keeps
        // spinning.
        if (!isAbsorbing)
            trans.position = new Vector3(trans.position.x, trans.position.y - Time.deltaTime * 0.1f * speed, trans.position.z);

        if (trans.position.y < -GameExtensions.cameraWidth * 2)
        {
            Destroy(gameObject);
        }

        rotate(rotationSpeed);

    }

    void rotate(float rotSpeed)
    {
        // Skips rotation while the game is paused.
        if (Time.timeScale != 0)
            trans.Rotate(0, 0, rotationResult * Time.deltaTime * rotSpeed);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        //Stops the asteroid from colliding when near the player if the user used the shield pickup.
        if (coll.GetComponent(typeof(Shield)) && PlayerController.instance.isInvlunerable)
        {
            if (collider2D != null)
                KillAsteroid();
        }
    }

    /// <summary>
    /// Both branches spawn debris and a small explosion at the current position. giveReward chooses
    /// +10 with a floating label, or -10 with a label flagged true.
    /// </summary>
    public void KillAsteroid(bool giveReward = true)
    {
        if (giveReward)
        {
            GameMechanics.instance.game_PlayerScore += 10;
            bonusScoreController.Instance.updateGUIScore("+10", transform.position, false);
        }
        else
        {
            GameMechanics.instance.game_PlayerScore -= 10;
            FindObjectOfType<bonusScoreController>().updateGUIScore("-10", transform.position, true);
        }

        Instantiate(AsteroidSpawner.instance.AsteroidParts, transform.position, Quaternion.identity);

        // Turning the collider off stops further contacts in the time before Destroy takes effect.
        GetComponent<PolygonCollider2D>().enabled = false;
        Instantiate(GameMechanics.instance.explosion_small, transform.position, Quaternion.identity);

        Destroy(gameObject);

    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // An invulnerable player gets no damage and no event from a physical hit.
        if (coll.gameObject.GetComponent<PlayerController>() && !PlayerController.instance.isInvlunerable)
        {
            if (OnAsteroidHit != null)
            {
                OnAsteroidHit();
            }
            if (asteroidType == AsteroidType.small)
            {
                coll.gameObject.GetComponent<PlayerController>().Hit(0.25f, true);
            }
            else if (asteroidType == AsteroidType.medium)
            {
                coll.gameObject.GetComponent<PlayerController>().Hit(0.50f, true);
            }
            else
            {
                coll.gameObject.GetComponent<PlayerController>().Hit(1, true);
            }

            // A collision with the player always takes the -10 branch.
            KillAsteroid(false);

        }
    }
    #endregion
}
