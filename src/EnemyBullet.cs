/*
 * Drives a falling enemy projectile that either drops straight down while spinning or follows a
 * randomly shaped Bézier curve toward a point below the screen. When it touches the player it
 * deals a share of the player's base HP, spawns a small explosion, hides itself, fades its smoke
 * particles and removes itself two seconds later. The canMove flag links Update and the curve
 * coroutine: once a hit clears it, the coroutine exits and Update pins the bullet where it was
 * hit.
 */
using UnityEngine;
using System.Collections;
using FentaTia;

public class EnemyBullet : MonoBehaviour {

    #region Private Fields

    Transform trans;
    Rigidbody2D rb;

    // Motion params
    [SerializeField]
    bool useBezierCurves;

    float rotateSpeed = 1;
    float randomRotationValue = 1;
    Vector3 lastPosBeforeHit;

    /// <summary>
    /// Divides the player's BaseHP to get the damage per hit; with BaseHP 12 and the default 6,
    /// each hit deals 2.
    /// </summary>
    [SerializeField]
    float basePlayerHPDivider = 6;

    #endregion

    #region Public Fields
    // Missile params
    public float smokeDisappearDuration = 0.5f;
    public float speed = 6;
    public float lifetime = 3;

    // Use this to prevent player and object interaction
    bool canMove = true;
    #endregion

    #region MonoBehaviour Functions
    void Awake () {
        trans = transform;
        rb = GetComponent<Rigidbody2D>();
	}

    // Use this for initialization
    void Start()
    {
        // Picks the spin direction, -1 or +1 with even odds; rotateSpeed then scales it to 0.9–1.2
        // degrees per frame in Update.
        randomRotationValue = (Random.Range(0f, 1f) > 0.5 ? -1 : 1);
        rotateSpeed = UnityEngine.Random.Range(0.9f, 1.2f);

        if (useBezierCurves)
            StartCoroutine(CR_BezierMovement());

        // Runs in both motion modes, so a curving bullet whose loop never ends is still removed
        // after lifetime seconds.
        Destroy(gameObject, lifetime);  // Destroy this object when its lifetime is over
    }

    IEnumerator CR_BezierMovement(float duration = 1)
    {
        float t = 0;

        Vector3 startPos = trans.position;
        // The control point lies anywhere within ±cameraWidth horizontally and ±2·cameraWidth
        // vertically, and the target is three camera widths below the origin, so each bullet bends
        // differently.
        Vector3 cp = new Vector3(Random.Range(-GameExtensions.cameraWidth, GameExtensions.cameraWidth), Random.Range(-GameExtensions.cameraWidth * 2, GameExtensions.cameraWidth * 2));
        Vector3 targetPosition = new Vector3(Random.Range(-GameExtensions.cameraWidth, GameExtensions.cameraWidth), -GameExtensions.cameraWidth * 3, transform.position.z);

        // Exits only when a hit clears canMove; otherwise the lifetime Destroy ends it.
        while (true)
        {
            if (!canMove) break;

            // Progress grows by speed per second of delta time, so with speed 6 and duration 1 the
            // curve parameter passes 1 after about a sixth of a second.
            transform.position = GeekyExtensions.CalculateBezierPoint(t / duration, startPos, targetPosition, cp);

            rb.AddForce(targetPosition * speed);

            Quaternion newRotation = Quaternion.LookRotation(trans.position - targetPosition, Vector3.back);
            // Zeroing the x and y quaternion components leaves only a turn about the z axis,
            // keeping the sprite flat in the 2D plane.
            newRotation.x = 0;
            newRotation.y = 0;
            trans.rotation = Quaternion.Slerp(trans.rotation, newRotation, t * 100);

            t += Time.deltaTime * speed;

            yield return new WaitForFixedUpdate();
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (!useBezierCurves)
        {
            trans.Rotate(new Vector3(trans.rotation.eulerAngles.x, trans.rotation.eulerAngles.y, randomRotationValue * rotateSpeed));
            trans.position = new Vector3(trans.position.x, trans.position.y - speed * Time.deltaTime, trans.position.z); // Flight
        }

        // After a hit the object lives two more seconds for its smoke, and this pins it at the hit
        // point instead of letting it drift.
        if (canMove)
            lastPosBeforeHit = trans.position;
        else
            trans.position = lastPosBeforeHit;
    }
    #endregion

    #region Extra Methods

    void DestroyBullet()
    {
        Instantiate(GameMechanics.instance.explosion_small, trans.position, Quaternion.identity);
        GetComponent<SpriteRenderer>().enabled = false;
        // Disabling the collider stops a second collision from damaging the player again during
        // the two-second wait.
        GetComponent<Collider2D>().enabled = false;
        canMove = false;
        Destroy(gameObject, 2);
    }

    // Catch the disppear animation coroutine
    IEnumerator CR_SmokeDisappear(float duration)
    {
        float t = 0;
        ParticleSystem parts = GetComponentInChildren<ParticleSystem>();
        Color c = parts.startColor;
        float defSize = parts.startSize;

        while (t < duration)
        {
            // Fades alpha to zero and grows particles up to four times their start size; halfway
            // through, they are at 2.5× size and half their starting alpha.
            parts.startColor = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, 0, t / duration));
            parts.startSize = Mathf.Lerp(defSize, defSize * 4, t / duration);

            t += Time.deltaTime;

            yield return null;
        }
    }

    #endregion
    #region OnCollision Functions
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            // Play a hit sound
            coll.gameObject.GetComponent<PlayerController>().Hit(coll.gameObject.GetComponent<PlayerController>().BaseHP / basePlayerHPDivider, true);


            // Started before DestroyBullet so the fade runs during the two-second delay that
            // DestroyBullet sets before removal.
            StartCoroutine(CR_SmokeDisappear(smokeDisappearDuration));
            DestroyBullet();
        }
    }
    #endregion
}
