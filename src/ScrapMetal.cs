/*
 * A falling scrap pickup: when the visible player touches it, it raises OnPartPickup, heals a hurt
 * player or adds a point at full HP, then fades. It is destroyed 10 seconds after spawn or 5
 * seconds after pickup.
 */
using System.Collections;
using UnityEngine;

public class ScrapMetal : MonoBehaviour
{
    public delegate void ScrapmetalEventsHandler();

    public static event ScrapmetalEventsHandler OnPartPickup;

    private Transform trans;
    private SpriteRenderer sr;
    public AudioClip acquireSound;

    public float speed = 2.5f;

    void Awake()
    {
        trans = transform;
        sr = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        Destroy(gameObject, 10.0f);
    }

    void Update()
    {
        Movement();
    }

    private void Movement()
    {
        trans.position = new Vector3(trans.position.x, trans.position.y - Time.deltaTime * speed, trans.position.z);
    }

    /// <summary>
    /// Alpha falls and scale grows by 2 per second, so the part is clear at scale 1.5 after about
    /// half a second; the scale is written as a Vector2, which leaves z at 0.
    /// </summary>
    IEnumerator CR_FadeOut()
    {
        var t = 0f;
        var c = sr.color;
        while (sr.color.a > 0f)
        {
            sr.color = new Color(c.r, c.g, c.b, 1f - t);
            trans.localScale = (1f + t) * Vector2.one;
            t += Time.deltaTime * 2f;
            yield return null;
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.GetComponent<PlayerController>() != null && coll.GetComponent<SpriteRenderer>().enabled)
        {
            if (OnPartPickup != null)
                OnPartPickup();

            StartCoroutine(CR_FadeOut());
            GetComponent<CircleCollider2D>().enabled = false;

            // Passes a fixed 0.15 to healPlayer, not a share of BaseHP.
            if (PlayerController.instance.HP < PlayerController.instance.BaseHP)
            {
                PlayerController.instance.healPlayer(0.15f);
            }
            else
            {
                GameMechanics.instance.game_PlayerPoints++;
            }

            AudioSource.PlayClipAtPoint(acquireSound, transform.position);
            Destroy(gameObject, 5f);
        }
    }
}
