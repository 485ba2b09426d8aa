/*
 * A black hole hazard that drifts down a random big lane while spinning and swallows what touches
 * it. OnEnable picks the lane, grows speed and prepares colliders; Update moves it, removes it far
 * below the screen and shrinks it away during boss fights. Entering its trigger either flags the
 * player as near, which lets Update pull the ship sideways, or starts CR_AbsorbStuff for other
 * objects; a solid hit on a vulnerable player starts CR_AbsorbPlayer. The isShrinking and
 * isAbsorbing flags link these coroutines: Shrink never starts while absorbing, and an absorption
 * running while isShrinking is set ends in Destroy or Die.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Blackhole : MonoBehaviour
{
    /// <summary>
    /// Grows each time this object is enabled again: below 30 it gains time-since-level-load times
    /// a random factor, otherwise it resets to 25.
    /// </summary>
    public float speed;

    [HideInInspector]
    public bool isAbsorbing;

    [HideInInspector]
    public bool playerNearBlackHole;

    private Transform trans;
    private Transform playerTransform;

    private Vector3 origPos;
    private bool isShrinking = false;

    /// <summary>
    /// Cached in Awake so OnEnable can re-enable or destroy every collider on this object at once.
    /// </summary>
    private List<Collider2D> colliders = new List<Collider2D>();

    private void Awake()
    {
        trans = transform;
        colliders.AddRange(GetComponents<Collider2D>());
    }

    private void Start()
    {
        playerTransform = PlayerController.instance.transform;
        // Mirrors the sprite horizontally; Start runs once, so the flip is not undone when the
        // object is enabled again.
        trans.localScale = new Vector3(-trans.localScale.x, trans.localScale.y, trans.localScale.z);
    }

    void OnEnable()
    {
        // Integer Random.Range excludes its upper bound, so the index stays within 0 to Count-1.
        trans.position = new Vector3(AsteroidSpawner.instance.simpleLanes.bigLaneList[Random.Range(0, AsteroidSpawner.instance.simpleLanes.bigLaneList.Count)].XPosition, trans.position.y, trans.position.z);

        if (speed < 30)
        {
            // The SHIP3_GOOD ship gets a steeper ramp: at 20 s into the level it adds 2.4 to 7
            // instead of 1.8 to 6.
            if (GameExtensions.GetShipType() == GameExtensions.GetShipType(StoreAsset.SHIP3_GOOD.ItemId))
            {
                speed += Time.timeSinceLevelLoad * Random.Range(0.12f, 0.35f);
            }
            else
            {
                speed += Time.timeSinceLevelLoad * Random.Range(0.09f, 0.30f);
            }
        }
        else
        {
            speed = 25;
            // Once speed hits the cap, LSM on the spawner drops by a quarter, for example 8
            // becomes 6.
            AsteroidSpawner.instance.LSM -= AsteroidSpawner.instance.LSM / 4;
        }

        // With the SHIP3_GOOD ship every collider is destroyed, so no trigger or collision
        // callback can fire; otherwise they are re-enabled, undoing the disable done by Shrink.
        if (PlayerController.instance.ShipType == GameExtensions.GetShipType(StoreAsset.SHIP3_GOOD.ItemId))
        {
            colliders.ForEach(c => Destroy(c));
        }
        else
        {
            colliders.ForEach(c => c.enabled = true);
        }

        // Only the first collider here and the collider on the player's first child are paired, so
        // those two never collide.
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), PlayerController.instance.transform.GetChild(0).GetComponent<Collider2D>());
    }

    private void Update()
    {
        if (GameMechanics.isBossFight)
        {
            Shrink();
        }

        // Falls 0.1 × speed units per second, e.g. 2.5 units/s at speed 25.
        trans.position = new Vector3(trans.position.x, trans.position.y - Time.deltaTime * 0.1f * speed, trans.position.z);
        trans.Rotate(new Vector3(0, 0, -1));

        // Kept alive while absorbing so CR_AbsorbPlayer can finish with the player.
        if (trans.position.y < -GameExtensions.cameraWidth* 3 && !isAbsorbing)
            Destroy(gameObject);

        if (playerNearBlackHole)
            blackHoleArea();
    }

    private void Shrink()
    {
        // Guard makes the shrink coroutine start only once; disabling the collider stops new
        // contacts during it.
        if (!isShrinking && !isAbsorbing)
        {
            isShrinking = true;
            GetComponent<Collider2D>().enabled = false;
            StartCoroutine(CR_Shrink());
        }
    }

    private IEnumerator CR_Shrink(float timeout = 1.25f)
    {
        float timer = 0;
        Vector3 startScale = trans.localScale;
        while (timer < timeout)
        {
            // Scale falls linearly from its start to zero; at 0.625 s of the default 1.25 s it is
            // half size.
            trans.localScale = Vector3.Lerp(startScale, Vector3.zero, timer / timeout);
            timer += Time.deltaTime;
            yield return null;
        }
        Destroy(gameObject);
    }

    void blackHoleArea()
    {

        if (!isAbsorbing)
        {
            if (Time.timeScale != 0 && PlayerController.instance != null)
            {
                // Each frame the player's x closes 1% of the gap to the hole, and z is set to 0 by
                // the two-argument constructor.
                playerTransform.position = new Vector3(Mathf.Lerp(playerTransform.position.x, trans.position.x, 0.01f), playerTransform.position.y);
                if (!PlayerController.instance.exceededAngle)
                    playerTransform.Rotate(new Vector3(0, 0, Random.Range(-5, 5)));

                GameMechanics.instance.game_PlayerScore += 0.2f;
            }
        }
        else if (!playerNearBlackHole)
        {
            if (Time.timeScale != 0 && PlayerController.instance != null)
            {
                Vector3 playerRotation = playerTransform.rotation.eulerAngles;
                if (playerRotation != Vector3.zero)
                {
                    playerTransform.Rotate(Vector3.zero);
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.GetComponent<PlayerController>())
        {
            playerNearBlackHole = true;
        }

        // Everything except the player and objects on layer 13 gets pulled in; the player only
        // sets the near flag.
        if (coll.gameObject.layer != 13 && !coll.GetComponent<PlayerController>())
        {
            StartCoroutine(CR_AbsorbStuff(coll.gameObject));
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.GetComponent<PlayerController>())
        {
            playerNearBlackHole = false;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.GetComponent<PlayerController>() && !PlayerController.instance.isInvlunerable)
        {
            StartCoroutine(CR_AbsorbPlayer());
        }
    }

    IEnumerator CR_AbsorbStuff(GameObject obj)
    {
        float timer = 0;
        float absorbingTime = 1;
        Transform objTransform = obj.transform;
        Collider2D objCollider = obj.GetComponent<Collider2D>();

        Vector3 startPos = obj.transform.position;

        // The object's own script is told it is being absorbed, or a Rocket is stopped, before
        // this coroutine takes over its movement.
        if (obj.GetComponent<Satellite>()) obj.GetComponent<Satellite>().isAbsorbing = true;
        else if (obj.GetComponent<Asteroid>()) obj.GetComponent<Asteroid>().isAbsorbing = true;
        else if (obj.GetComponent<Rocket>()) obj.GetComponent<Rocket>().enabled = false;

        // Destroy takes effect at frame end, so the outer loop repeats until the reference reads
        // as destroyed.
        while (obj) {
            while (obj && timer < absorbingTime)
            {
                if (obj)
                {
                    if (isShrinking)
                    {
                        DestroyStuff(obj);
                    }

                    objCollider.enabled = false;
                    // Over one second the object slides from where it entered to the hole's
                    // current position.
                    objTransform.position = Vector3.Lerp(startPos, trans.position, timer / absorbingTime);
                    // t is timer × 0.1 and applies to the already shrunk scale, so the shrink
                    // compounds each frame.
                    objTransform.localScale = Vector3.Lerp(objTransform.localScale, 0.01f * Vector3.one, timer * 0.1f);
                    timer += Time.deltaTime;
                }

                yield return null;
            }

            DestroyStuff(obj);
            yield return null;
        }
    }

    void DestroyStuff(GameObject obj)
    {
        Destroy(obj);
    }

    /// <summary>
    /// Holds the player in the hole each unpaused frame until Die removes it.
    /// </summary>
    IEnumerator CR_AbsorbPlayer()
    {
        float timer = 0;

        isAbsorbing = true;

        while (isAbsorbing)
        {
            if (Time.timeScale != 0 && PlayerController.instance != null && !PlayerController.instance.ignoresBlackHoles)
            {
                if (isShrinking)
                {
                    PlayerController.instance.Die(gameObject);
                }

                // Turning the circle into a trigger lets the player sink inside instead of being
                // pushed out.
                GetComponent<CircleCollider2D>().isTrigger = true;
                // Scale keeps 97.5% per frame, so from 1 it passes 0.2 after about 64 frames.
                playerTransform.localScale = Vector3.Lerp(playerTransform.localScale, new Vector3(0, 0, 0), 0.025f);
                playerTransform.position = Vector3.Lerp(playerTransform.position, new Vector3(trans.position.x, trans.position.y - 0.3f, trans.position.z), timer);
                PlayerController.instance.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                PlayerController.instance.canMove = false;
                // Adds a fixed 2.52 degree turn each frame.
                playerTransform.Rotate(new Vector3(0, 0, Mathf.Lerp(0, 360, 0.007f)));

                if (playerTransform.localScale.x < 0.2f && !PlayerController.instance.isInvlunerable)
                {
                    PlayerController.instance.Die(gameObject);
                }
                timer += Time.deltaTime;
                yield return null;
            }
            // The loop ends only once the PlayerController instance is gone.
            if (!PlayerController.instance)
            {
                isAbsorbing = false;
            }
            yield return null;
        }
    }
}
