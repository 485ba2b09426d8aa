/*
 * A falling coin that the visible player collects: pickup raises OnPointPickup, heals a little,
 * adds a point and, outside boss fights, adds 5 score with a popup. The coin then grows, fades and
 * is destroyed one second later. Coins that are never touched are removed after 10 seconds.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public delegate void PointEventsHandler();

    public static event PointEventsHandler OnPointPickup;

    public AudioClip[] pickupSounds;

    public float speed = 5;

    void Start()
    {
        sizeMultiplier = Time.fixedDeltaTime * 5f;
        Destroy(gameObject, 10.0f);
    }

    void Update()
    {
        Movement();
        fadeOut();
    }

    void Movement()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime * speed,
            transform.position.z);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.GetComponent<PlayerController>() != null && coll.GetComponent<SpriteRenderer>().enabled)
        {
            if (OnPointPickup != null)
                OnPointPickup();

            // Heals one twentieth of BaseHP, e.g. 5 for 100.
            PlayerController.instance.healPlayer(PlayerController.instance.BaseHP / 20f);
            isFadeOut = true;
            // Disabling the collider prevents a second pickup during the one-second fade.
            GetComponent<CircleCollider2D>().enabled = false;
            GameMechanics.instance.game_PlayerPoints++;
            AudioSource.PlayClipAtPoint(pickupSounds[UnityEngine.Random.Range(0, pickupSounds.Length)],
                transform.position);

            if (!GameMechanics.isBossFight)
            {
                GameMechanics.instance.game_PlayerScore += 5;
                bonusScoreController.Instance.updateGUIScore("+5", transform.position);
            }

            Destroy(gameObject, 1f);
        }
    }

    private bool isFadeOut;
    private float sizeMultiplier;
    private float fadeOutValue = 1f;

    /// <summary>
    /// Same per-frame steps as the bonus item: with a 0.02 fixed step, each rendered frame adds 0.1
    /// to the scale and removes 0.056 from the alpha.
    /// </summary>
    void fadeOut()
    {
        if (isFadeOut)
        {
            var scaleTmp = new Vector3(transform.localScale.x + sizeMultiplier, transform.localScale.y + sizeMultiplier,
                transform.localScale.z);
            transform.localScale = scaleTmp;
            fadeOutValue -= Time.fixedDeltaTime * 2.8f;
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, fadeOutValue);
        }
    }
}
