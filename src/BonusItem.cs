/*
 * Drives a falling pickup that applies one of several effects when the visible player touches it,
 * then grows and fades out. Start copies the sprite onto a child pulse object and loops a
 * grow-and-fade on it. It also turns a randomBonus into a concrete type and schedules destruction
 * after 10 seconds. Update fades the item once it is collected and moves it down. The trigger
 * handler sets the fade, runs activate_bonusItem, which the activated flag limits to one run, and
 * disables the collider; the effects reach the player, shield, spawner, camera and boss
 * singletons.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BonusItem : MonoBehaviour
{
    /// <summary>
    /// bonusType selects one branch of activate_bonusItem; randomBonus and coin have no branch of
    /// their own, and Start replaces randomBonus with another type.
    /// </summary>
    public enum bonusItemType
    {
        randomBonus,
        shield,
        speedBoost,
        timeSlower,
        badSpeedBoost,
        repair,
        nuclearBomb,
        bonusRockets,
        coinMagnet,
        whiteHole,
        coin
    };

    public delegate void BonusItemEventsHandler(bonusItemType t);

    public bonusItemType bonusType = bonusItemType.shield;

    public float speed = 2.5f;

    /// <summary>
    /// Raised on activation before any effect runs; for an item resolved from randomBonus it
    /// reports randomBonus, not the effect that was applied.
    /// </summary>
    public static event BonusItemEventsHandler OnBonusActivate;

    private Transform trans;
    private SpriteRenderer sr;
    public string itemId;
    public AudioClip pickupSound;
    /// <summary>
    /// Alpha of the pickup fade, starting opaque and lowered each frame while isFadeOut is set.
    /// </summary>
    private float fadeOutValue = 1f;
    private PlayerController playerController;
    private bool isFadeOut;
    /// <summary>
    /// Per-frame scale step of the pickup fade, set in Start from Time.fixedDeltaTime rather than
    /// the frame time.
    /// </summary>
    private float sizeMultiplier;
    /// <summary>
    /// Set when Start replaced randomBonus, so the activation event still reports randomBonus.
    /// </summary>
    private bool wasRandomBonus;

    void Awake()
    {
        trans = transform;
        sr = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        createPulseEffectObject();
        StartCoroutine(startPulseEffect());

        sizeMultiplier = Time.fixedDeltaTime * 5f;

        // Stays null when no object is tagged Player; the shield and time-slower branches use
        // their own singletons instead of this field.
        playerController = GameObject.FindGameObjectWithTag("Player") != null ? PlayerController.instance : null;

        // A random bonus takes randomBonus entries out of activeBonusItems, then copies the type
        // and pickup sound of a randomly picked remaining entry.
        if (bonusType == bonusItemType.randomBonus)
        {
            var targetList = BonusSpawner.instance.activeBonusItems;
            for (var i = 0; i < targetList.Count; i++)
            {
                if (targetList[i].GetComponent<BonusItem>().bonusType == bonusItemType.randomBonus)
                    targetList.RemoveAt(i);
            }

            var go = targetList[UnityEngine.Random.Range(0, targetList.Count)];
            bonusType = go.GetComponent<BonusItem>().bonusType;
            pickupSound = go.GetComponent<BonusItem>().pickupSound;
            wasRandomBonus = true;
        }

        // Only this timer removes the item, whether it is collected or not, so a collected item
        // lingers invisible until the 10 seconds are up.
        Destroy(gameObject, 10.0f);
    }


    /// <summary>
    /// Clones the item's sprite onto a new child at the local origin; startPulseEffect and
    /// activate_bonusItem both fetch child 0, which is this object only if the item has no other
    /// children.
    /// </summary>
    void createPulseEffectObject()
    {
        Sprite tmpSprite = GetComponent<SpriteRenderer>().sprite;
        var emptyObect = new GameObject("pulse effect", typeof(SpriteRenderer));
        emptyObect.transform.SetParent(transform);
        emptyObect.transform.localPosition = Vector3.zero;
        emptyObect.GetComponent<SpriteRenderer>().sprite = tmpSprite;
    }

    /// <summary>
    /// Each frame the copy's scale grows by one unit per second while its alpha falls at the same
    /// rate; about a second later alpha drops below zero, alpha and scale reset to 1, and the cycle
    /// repeats for the item's lifetime.
    /// </summary>
    IEnumerator startPulseEffect()
    {
        GameObject pulseObject = transform.GetChild(0).gameObject;
        SpriteRenderer pSpriteRender = pulseObject.GetComponent<SpriteRenderer>();

        var aValue = 1f;
        while (true)
        {
            pulseObject.transform.localScale += Time.deltaTime * Vector3.one;
            if (aValue >= 0f)
            {
                pSpriteRender.color = new Color(pSpriteRender.color.r, pSpriteRender.color.g, pSpriteRender.color.b,
                    aValue);
                aValue -= Time.deltaTime;
            }
            else
            {
                aValue = 1f;
                pulseObject.transform.localScale = Vector3.one;
            }

            yield return null;
        }
    }

    void Update()
    {
        fadeOut();
        Movement();
    }

    /// <summary>
    /// Falls speed world units per second; with the default 2.5 it drops 25 units over its
    /// 10-second life.
    /// </summary>
    void Movement()
    {
        trans.position = new Vector3(trans.position.x, trans.position.y - Time.deltaTime * speed, trans.position.z);
    }

    /// <summary>
    /// Uses fixedDeltaTime, so each rendered frame adds fixedDeltaTime×5 to the scale and removes
    /// fixedDeltaTime×2.8 from the alpha; with a 0.02 step that is +0.1 and −0.056, which makes the
    /// item clear after about 18 frames.
    /// </summary>
    void fadeOut()
    {
        if (isFadeOut)
        {
            var scaleTmp = new Vector3(trans.localScale.x + sizeMultiplier, trans.localScale.y + sizeMultiplier,
                trans.localScale.z);
            trans.localScale = scaleTmp;
            fadeOutValue -= Time.fixedDeltaTime * 2.8f;
            sr.color = new Color(1f, 1f, 1f, fadeOutValue);
        }
    }

    /// <summary>
    /// Guards activate_bonusItem so that overlapping triggers apply an effect only once.
    /// </summary>
    private bool activated;

    void activate_bonusItem()
    {
        if (activated)
            return;

        activated = true;

        if (OnBonusActivate != null) OnBonusActivate(wasRandomBonus ? bonusItemType.randomBonus : bonusType);
        // Hides the pulse child so that only the fading item stays visible.
        trans.GetChild(0).gameObject.SetActive(false);

        if (itemId != string.Empty)
            GameExtensions.UseBonusItem(itemId);

        // A shield picked up while the shield is already active matches no branch. Five branches
        // double timerFrequency (4 → 8), badSpeedBoost adds half (4 → 6), and repair, nuclearBomb
        // and bonusRockets leave it unchanged.
        if (bonusType == bonusItemType.shield && !Shield.instance.isActive)
        {
            Shield.instance.Activate(10f);
            BonusSpawner.instance.timerFrequency +=
                BonusSpawner.instance.timerFrequency; //додатково зменшуємо частоту появи бонусів
        }
        else if (bonusType == bonusItemType.speedBoost)
        {
            playerController.SpeedBoost(true);
            BonusSpawner.instance.timerFrequency +=
                BonusSpawner.instance.timerFrequency; //додатково зменшуємо частоту появи бонусів
        }
        else if (bonusType == bonusItemType.timeSlower)
        {
            PlayerController.instance.StartTimeSlower(10f);
            BonusSpawner.instance.timerFrequency +=
                BonusSpawner.instance.timerFrequency; //додатково зменшуємо частоту появи бонусів
        }
        else if (bonusType == bonusItemType.badSpeedBoost)
        {
            playerController.SpeedBoost(false);
            BonusSpawner.instance.timerFrequency +=
                BonusSpawner.instance.timerFrequency / 2.0f; //додатково зменшуємо частоту появи бонусів
        }
        else if (bonusType == bonusItemType.repair)
        {
            // Heals half of BaseHP, e.g. 50 for a BaseHP of 100.
            playerController.healPlayer(playerController.BaseHP / 2f);
        }

        else if (bonusType == bonusItemType.nuclearBomb)
        {
            dropNuclearBomb();
        }
        else if (bonusType == bonusItemType.bonusRockets)
        {
            // Fires 3 missiles during a boss fight and 10 otherwise.
            playerController.missileGunReference.Fire(GameMechanics.isBossFight ? 3 : 10);
        }
        else if (bonusType == bonusItemType.coinMagnet)
        {
            playerController.ActivateCoinMagnet();
            BonusSpawner.instance.timerFrequency +=
                BonusSpawner.instance.timerFrequency; //додатково зменшуємо частоту появи бонусів
        }
        else if (bonusType == bonusItemType.whiteHole)
        {
            playerController.IgnoreBlackHoles();
            BonusSpawner.instance.timerFrequency +=
                BonusSpawner.instance.timerFrequency; //додатково зменшуємо частоту появи бонусів
        }
    }

    /// <summary>
    /// Destroys every Asteroid and AsteroidHarmless object found, shakes the camera and flashes the
    /// screen white.
    /// </summary>
    public void dropNuclearBomb()
    {
        var tmpList = new System.Collections.Generic.List<GameObject>();
        CameraShaker.instance.decreaseFactor = 0.28f;
        CameraShaker.instance.shake = 1f;
        FlashScreen.instance.Flash(Color.white, 1f, 0.5f);

        // Asteroid spawning pauses for 4 seconds outside boss fights, so the cleared screen stays
        // empty for a moment. The spawner runs the pause, so it outlasts this item.
        if (!GameMechanics.isBossFight)
            AsteroidSpawner.instance.StartCoroutine(holdAsteroidSpawn(4));

        tmpList.AddRange(FindObjectsOfType<Asteroid>().Select(a => a.gameObject));
        tmpList.AddRange(FindObjectsOfType<AsteroidHarmless>().Select(a => a.gameObject));

        tmpList.ForEach(g => { Destroy(g.gameObject); });
        // Range(0f, 1f) > 0.5 gives roughly even odds that the player is hit for BaseHP/4, e.g. 25
        // of 100.
        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
            PlayerController.instance.Hit(PlayerController.instance.BaseHP / 4f);

        // The boss loses a quarter of its current HP, so repeated bombs hit for less each time:
        // 400 → 300 → 225.
        if (GameMechanics.isBossFight)
            FindObjectOfType<Boss>().BossHit(FindObjectOfType<Boss>().GetHP() / 4f);
    }

    /// <summary>
    /// Disables the spawner component, which halts its Update calls, and enables it again after
    /// duration seconds.
    /// </summary>
    IEnumerator holdAsteroidSpawn(float duration)
    {
        AsteroidSpawner.instance.enabled = false;
        yield return new WaitForSeconds(duration);
        AsteroidSpawner.instance.enabled = true;
        yield return null;
    }


    /// <summary>
    /// Only a player whose SpriteRenderer is enabled collects the item; the collider is then
    /// disabled so that the item, which keeps falling while it fades, cannot trigger again.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.GetComponent<PlayerController>() != null &&
            coll.gameObject.GetComponent<SpriteRenderer>().enabled)
        {
            isFadeOut = true;
            activate_bonusItem();
            if (pickupSound != null) AudioSource.PlayClipAtPoint(pickupSound, transform.position);
            Vibration.Vibrate(50);
            GetComponent<Collider2D>().enabled = false;
        }
    }
}
