/*
 * Drives the player's ship: it picks ship type, HP and control scheme from stored preferences,
 * moves and tilts the ship each frame, and runs power-ups, damage, death and revive as timed
 * coroutines. Other scripts reach it through the static instance and react to its static die,
 * hooked and hit events. Awake caches components, sets ship type and HP and spawns the HP bar
 * before Start reads sensitivity and control type and may begin the easy start. Update moves the
 * ship only while canMove is true; zapping clears that flag and revive sets it again. Easy start,
 * speed boost and the time slower all write the global Time.timeScale, so when they overlap the
 * last one to write it decides the value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent PlayerController; CR_Zap and other scripts reach the player
    /// through it.
    /// </summary>
    public static PlayerController instance;

    private SpriteRenderer spriteRenderer;
    private Animator animator;
    private Rigidbody2D rb;

    public AudioSource audioStartEngine;
    public AudioSource audioLoopEngine;

    private ParticleSystem bgParticles;

    public delegate void PlayerDieEventHandler(GameObject killer = null);
    public delegate void PlayerHookedHandler(Evildrone.HookEnum hook);
    public delegate void PlayerHitHandler(float damage, float playerNewHp);

    /// <summary>
    /// Raised by Die with the killer object, or null when no killer was given.
    /// </summary>
    public static event PlayerDieEventHandler OnPlayerDie;
    /// <summary>
    /// Raised by OnTriggerEnter2D when a hook touches the ship and that side is not being ignored.
    /// </summary>
    public static event PlayerHookedHandler OnPlayerHooked;
    /// <summary>
    /// Raised by Hit after the damage has been subtracted, so the second argument may already be
    /// zero or below.
    /// </summary>
    public static event PlayerHitHandler OnPlayerHit;

    /// <summary>
    /// Returns true if player is alive.
    /// </summary>
    public bool isAlive { get; private set; }
    /// <summary>
    /// Cached player transform.
    /// </summary>
    public Transform trans { get; private set; }
    /// <summary>
    /// Returns player borders to check if player is in bounds.
    /// </summary>
    public Vector2 playerBorders { get; private set; }
    /// <summary>
    /// Returns current control type, set through PlayerPrefs.
    /// </summary>
    public static string controlType { get; set; }
    /// <summary>
    /// Screen position of the first simulated touch; only drag mode uses it.
    /// </summary>
    private Vector2 touchScreenPosition;
    /// <summary>
    /// Area a drag has to start in. Start builds it from the sprite bounds, moves it by
    /// dragCenterOffset and grows it by dragBoundsExpansion. Drag mode re-centres it on the ship
    /// every frame.
    /// </summary>
    private Bounds playerBounds;
    /// <summary>
    /// Set by a Began touch inside playerBounds and cleared by any Ended touch; drag steering only
    /// acts while it is set.
    /// </summary>
    private bool canTouchMove;

    /// <summary>
    /// Returns value is player is invlunerable or not.
    /// </summary>
    public bool isInvlunerable { get; set; }
    /// <summary>
    /// Returns true if player is currently speed boosted.
    /// </summary>
    public bool isSpeedBoosted { get; private set; }
    /// <summary>
    /// Get/Set player's HP.
    /// </summary>
    public float HP { get; set; }
    /// <summary>
    /// Player's base HP.
    /// </summary>
    public float BaseHP { get; set; }
    /// <summary>
    /// Returns ship type.
    /// </summary>
    public int ShipType { get; set; }
    /// <summary>
    /// Player Missile Script
    /// </summary>
    [Header("Player Prefabs")]
    public GameObject playerShield;
    public GameObject UIPlayerHpPrefab;
    public GameObject PlayerMissileGun;
    public MissileGunScript missileGunReference;
    private Transform playerShieldTransform;
    public GameObject sparksPrefab;
    /// <summary>
    /// Player speed.
    /// </summary>
    public float speed { get; private set; }
    /// <summary>
    /// Update calls Movement only while this is true; CR_Zap clears it for the zap and Revive sets
    /// it.
    /// </summary>
    public bool canMove { get; set; }
    private PolygonCollider2D playerShieldCollider;
    /// <summary>
    /// While a flag is set, OnTriggerEnter2D does not raise OnPlayerHooked for that side.
    /// </summary>
    private bool ignoreLeftHook;
    private bool ignoreRightHook;
    public GameObject zapDamagePrefab;

    // Sounds
    [Header("Sounds")]
    public AudioClip engine_loop_sound;
    public AudioClip player_lowHP_sound;
    public AudioClip speedUpSound;
    public AudioClip speedDownSound;
    public AudioClip shieldLowSound;
    public AudioClip CoinMagnetDisabledClip;

    // Player HP bar
    private GameObject GUI_playerHP;

    /// <summary>
    /// Set when Hit first drops HP into the low range, so the warning sound plays once; healPlayer
    /// clears it.
    /// </summary>
    private bool playerLowHP_notify;
    private AudioSource LowHPNotifier;
    [Header("Particle Effects")]
    public ParticleSystem sparks;
    public GameObject TimeSlowerEffectPrefab;
    public GameObject CoinMagnetEffectPrefab;
    public GameObject BlackHoleShieldPrefab;
    public GameObject SteamPunkEffectPrefab;
    /// <summary>
    /// Spawned by the first StartTimeSlower call and reused on later calls instead of being spawned
    /// again.
    /// </summary>
    public GameObject TimeSlowerEffect { get; private set; }


    /*
     * Control settings
     */
    [Header("Controls settings")]
    public float maxSpeed = 20;
    /// <summary>
    /// Scales how far the ship tilts each frame in Movement.
    /// </summary>
    public float rotAccel = 10;
    /// <summary>
    /// Tilt limit in degrees on each side of upright.
    /// </summary>
    public int rotAngle = 15;
    /// <summary>
    /// Used as a per-frame interpolation fraction in drag mode, not as a time in seconds.
    /// </summary>
    public float dragLerpTime = 0.5f;
    /// <summary>
    /// Shifts playerBounds away from the ship when Start builds it; later re-centring in drag mode
    /// leaves this offset out.
    /// </summary>
    public Vector2 dragCenterOffset = new Vector2(0, 3);
    public Vector2 dragBoundsExpansion = new Vector2(1.5f, 4.5f);

    /*
     * Misc settings
     */
    [Header("Misc settings")]
    public float hitShakeAmount = 0.25f;

    // Player scale multiplier | 3.5 - iphone 6 | 5.5 - ipad
    public float scaleMultiplier = 4.49f;

    // Used for Tap controls
    public float tapSensitivity = 0.5f;

    void Awake()
    {
        // The last PlayerController to wake becomes the shared instance.
        instance = this;

        trans = transform;
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();

        // Cache particle effects
        bgParticles = GameObject.FindWithTag("particles").GetComponent<ParticleSystem>();

        // Cached so Movement can turn the shield against the ship's tilt.
        playerShieldTransform = playerShield.transform;

        // The existing AudioSource is taken as the engine-start sound; InitializePlayerSound
        // destroys it once the loop has taken over.
        audioStartEngine = GetComponent<AudioSource>();
        // A second source is added for the looping engine, so the two sounds can overlap for a
        // moment.
        audioLoopEngine = gameObject.AddComponent<AudioSource>();

        playerShieldCollider = playerShield.GetComponent<PolygonCollider2D>();
        canMove = true;


        // Has to run after the animator is fetched, because it writes the ship type into the
        // animator.
        SetShipHPAndType();

        // The bounds shrinks after couroutine run
        StartCoroutine(CR_ResetCollider());

        // Get UI HP component 
        GUI_playerHP = PlayerController.instance.UIPlayerHpPrefab.Spawn(true);
        // Makes the HP bar follow this ship.
        GUI_playerHP.GetComponent<HpBar>().target = transform;


    }


    void Start()
    {
        ignoresBlackHoles = false;
        isAlive = true;

        // Gets its own AudioSource so the low-HP warning never cuts off the engine sound.
        LowHPNotifier = gameObject.AddComponent<AudioSource>();
        LowHPNotifier.clip = player_lowHP_sound;
        LowHPNotifier.playOnAwake = false;

        // Keeps the ship's collider and its shield's collider from colliding with each other.
        Physics2D.IgnoreCollision(GetComponent<PolygonCollider2D>(), playerShieldCollider);

        if (PlayerPrefs.HasKey("sensValue"))
        {
            maxSpeed += PlayerPrefs.GetFloat("sensValue");
        }
        else
        {
            // On first run a default sensitivity of 4 is stored, so with the default maxSpeed of
            // 20 the ship ends up at 24.
            PlayerPrefs.SetFloat("sensValue", 4.0f);
            maxSpeed += PlayerPrefs.GetFloat("sensValue");
        }

        // Player scale depending on screen scale
        trans.localScale = new Vector3(Camera.main.orthographicSize / scaleMultiplier, Camera.main.orthographicSize / scaleMultiplier, 1);


        controlType = PlayerPrefs.GetString("controlType");
        playerBounds = spriteRenderer.bounds;
        playerBounds.center = new Vector3(trans.position.x + dragCenterOffset.x, trans.position.y + dragCenterOffset.y, 0);
        playerBounds.Expand(new Vector3(dragBoundsExpansion.x, dragBoundsExpansion.y, 0));

        // Starts the easy start only if a stored extra-fuel charge is left.
        EasyStart(12f);

        // initialize Player Sounds
        StartCoroutine(InitializePlayerSound());
    }

    /// <summary>
    /// After one second, replaces the collider so it is rebuilt from the sprite as it is then, then
    /// computes the horizontal movement limits. Example: aspect 0.5625 and size 5 give a half-width
    /// of 2.8125; a sprite 1 unit wide gives limits of -2.3125 and 2.3125. Until this runs,
    /// playerBorders is zero and Movement holds x at 0.
    /// </summary>
    IEnumerator CR_ResetCollider()
    {
        yield return new WaitForSeconds(1f);

        if (GetComponent<PolygonCollider2D>())
        {
            Destroy(GetComponent<PolygonCollider2D>());
        }
        gameObject.AddComponent<PolygonCollider2D>();

        playerBorders = new Vector2(
          (-Camera.main.aspect * Camera.main.orthographicSize) + (spriteRenderer.sprite.bounds.size.x / 2),
          (Camera.main.aspect * Camera.main.orthographicSize) - (spriteRenderer.sprite.bounds.size.x / 2));
    }

    /// <summary>
    /// Ships 2 to 7 keep their own HP value but fall back to type 1 when the store balance for that
    /// ship is zero. For example, a stored 3 without the ship gives HP 3 and type 1. Any other
    /// stored value leaves HP and ShipType as they are.
    /// </summary>
    void SetShipHPAndType()
    {
        ShipType = PlayerPrefs.GetInt("shipType");

        //default Ship

        if (ShipType == 1)
        {
            Debug.Log("Ship 1 is selected.");
            ShipType = 1;
            //1ed ship shield
            HP = 1.0f;

        }

        // Orca ship

        if (ShipType == 2)
        {
            Debug.Log("Ship 2 is selected.");
            HP = 3.0f;
            if (StoreAsset.SHIP2_GOOD.GetBalance() > 0)
            {
                ShipType = 2;
            }
            else
            {
                ShipType = 1;
            }
        }

        //Tornado

        else if (ShipType == 3)
        {
            Debug.Log("Ship 3 is selected.");
            HP = 3.0f;

            if (StoreAsset.SHIP3_GOOD.GetBalance() > 0)
            {
                ShipType = 3;
            }
            else
            {
                ShipType = 1;
            }
        }

        // Spooky ship

        else if (ShipType == 4)

        {
            Debug.Log("Spooky ship is selected.");

            // 1d20 shield
            HP = 1.0f;

            if (StoreAsset.SHIP4_GOOD.GetBalance() > 0)

            {
                ShipType = 4;
            }

            else

            {
                ShipType = 1;
            }


            // android ship
        }

        else if (ShipType == 5)

        {
            Debug.Log("android-ship is selected.");

            // 1d20 shield
            HP = 1.0f;

            if (StoreAsset.SHIP5_GOOD.GetBalance() > 0)

            {
                ShipType = 5;
            }

            else

            {
                ShipType = 1;
            }




        }

        else if (ShipType == 6)

        {
            Debug.Log("Silver Hellhound is selected.");

            // 1.25 d20 shield
            HP = 0.8f;


            if (StoreAsset.SHIP6_GOOD.GetBalance() > 0)
            {
                ShipType = 6;
            }

            else
            {
                ShipType = 1;
            }






        }


        else if (ShipType == 7)
        {
            Debug.Log("Steampunk ship is selected.");

            // regular d1 shield
            HP = 1.0f;
            if (StoreAsset.SHIP7_GOOD.GetBalance() > 0)
            {

                ShipType = 7;
            }

            else
            {
                ShipType = 1;
            }

            // Activate SteamPunk Effect
            GameObject steamPunkEffect = SteamPunkEffectPrefab.Spawn(transform);
            steamPunkEffect.transform.position = SteamPunkEffectPrefab.transform.position;
        }

        // The animator receives the type after the ownership check, so an unowned ship shows as
        // type 1.
        animator.SetInteger("ship_type", ShipType);
        // BaseHP is the cap for healing and the reference for the low-HP threshold in Hit and the
        // half-HP check in healPlayer.
        BaseHP = HP;
    }

    void Update()
    {
        if (canMove)
            Movement();

        // Runs even while movement is blocked, so engine sound keeps tracking the last speed.
        UpdateSoundPosition();
    }

    /// <summary>
    /// With an existing bar, only its Image is shown or hidden. Otherwise a new bar is created
    /// under the object tagged Canvas and pointed at this ship.
    /// </summary>
    public void SetActivePlayerHPBar(bool status)
    {
        if (GUI_playerHP)
        {
            GUI_playerHP.GetComponent<Image>().enabled = status;
        }
        else
        {
            GUI_playerHP = Instantiate(UIPlayerHpPrefab);
            GUI_playerHP.transform.SetParent(GameObject.FindWithTag("Canvas").transform, false);
            GUI_playerHP.GetComponent<HpBar>().target = gameObject.transform;
        }
    }




    /// <summary>
    /// The loop starts one second before the start clip ends and the start source is destroyed half
    /// a second after that. Example: a 3-second clip starts the loop at 2 s and destroys the start
    /// source at 2.5 s, in scaled time.
    /// </summary>
    IEnumerator InitializePlayerSound()
    {
        audioLoopEngine.clip = engine_loop_sound;
        audioLoopEngine.loop = true;
        audioLoopEngine.playOnAwake = false;


        yield return new WaitForSeconds(audioStartEngine.clip.length - 1f);

        audioLoopEngine.Play();

        yield return new WaitForSeconds(0.5f);

        Destroy(audioStartEngine);



    }


    /// <summary>
    /// Example: speed 0.5 gives volume 0.7 and pitch 1.05. Unity clamps panStereo to between -1 and
    /// 1, so any x beyond ±1 pans fully to one side.
    /// </summary>
    void UpdateSoundPosition()
    {
        audioLoopEngine.volume = 0.2f + Mathf.Abs(speed);
        audioLoopEngine.panStereo = trans.position.x;
        audioLoopEngine.pitch = 1.0f + (Mathf.Abs(speed) * 0.1f);
    }

    /// <summary>
    /// Any value other than left is treated as right.
    /// </summary>
    public void IgnoreHook(Evildrone.HookEnum hook)
    {
        if (hook == Evildrone.HookEnum.left)
            ignoreLeftHook = true;
        else
            ignoreRightHook = true;
    }

    public void StopIgnoringHooks()
    {
        ignoreLeftHook = false;
        ignoreRightHook = false;
    }

    public void StopIgnoringHook(Evildrone.HookEnum hook)
    {
        if (hook == Evildrone.HookEnum.left)
            ignoreLeftHook = false;
        else
            ignoreRightHook = false;
    }

    #region Power ups

    /// <summary>
    /// Function to activate "easy start" which makes game easier when
    /// you start it for the first time.
    /// </summary>
    private void EasyStart(float duration = 10)
    {
        // Uses up one stored extra-fuel charge each time the game starts; with no charges left
        // nothing happens except the log line.
        if (PlayerPrefs.GetInt("extraFuel_val") > 0)
        {
            StartCoroutine(CR_EasyStart(duration));

            // Decrement extra fuel
            PlayerPrefs.SetInt("extraFuel_val", PlayerPrefs.GetInt("extraFuel_val") - 1);
        }
        Debug.Log("EasyStart count: " + PlayerPrefs.GetInt("extraFuel_val"));
    }

    IEnumerator CR_EasyStart(float duration = 18)
    {
        // Waits in unscaled time, then does nothing if the game is paused or already over.
        yield return FentaTia.GeekyExtensions.WaitForUnscaledSeconds(0.15f);
        if (!GameMechanics.instance.paused && GameMechanics.instance.game_isGameover == 0)
        {
            Time.timeScale = 2;
            CameraShaker.instance.shake = 1;

            Shield.instance.Activate(duration);
            // The wait runs in scaled time at timescale 2. Example: a duration of 12 waits 9
            // scaled seconds, which is about 4.5 real seconds, before time returns to normal for
            // the last 3 seconds.
            yield return new WaitForSeconds(duration - duration / 4);


            Time.timeScale = 1;
            yield return new WaitForSeconds(duration / 4);
            CameraShaker.instance.shake = 0;
        }
    }


    /// <summary>
    /// Increases near coin pickup radius.
    /// </summary>
    public void ActivateCoinMagnet(float duration = 10)
    {
        StartCoroutine(CR_CoinMagnet(duration));
    }

    /// <summary>
    /// Each frame, every Coin within 4 units is lerped toward the ship by t. The single t grows by
    /// 2×deltaTime for each in-range coin and drops to 0 at any coin out of range, so the pull
    /// depends on the order coins are found. Vector2.Lerp clamps t to 1.
    /// </summary>
    IEnumerator CR_CoinMagnet(float duration)
    {
        float t = 0;
        GameObject effect = CoinMagnetEffectPrefab.Spawn(transform);
        while (duration > 0)
        {
            Coin[] existingPoints = FindObjectsOfType<Coin>();

            for (int i = 0; i < existingPoints.Length; i++)
            {
                if (Vector2.Distance(transform.position, existingPoints[i].transform.position) <= 4)
                {
                    existingPoints[i].transform.position = Vector2.Lerp(existingPoints[i].transform.position, transform.position, t);
                    t += Time.deltaTime * 2;
                }
                else
                {
                    t = 0;
                }
            }
            yield return null;
            // Counts down in scaled time, so slow or fast time changes how long the magnet lasts.
            duration -= Time.deltaTime;
        }
        // The effect stops emitting instead of being destroyed.
        effect.GetComponent<ParticlesEffectController>().StopEmitting();

        Debug.Log("Coin Magnet disabled");
        AudioSource.PlayClipAtPoint(CoinMagnetDisabledClip, transform.position);
    }
    /// <summary>
    /// True while a CR_IgnoreBlackHoles run is active; if two runs overlap, the first to end sets
    /// it false.
    /// </summary>
    public bool ignoresBlackHoles { get; private set; }

    public void IgnoreBlackHoles(float duration = 10)
    {
        StartCoroutine(CR_IgnoreBlackHoles(duration));
    }

    IEnumerator CR_IgnoreBlackHoles(float duration)
    {
        GameObject effect = BlackHoleShieldPrefab.Spawn(transform);
        while (duration > 0)
        {
            if (!ignoresBlackHoles)
            {
                ignoresBlackHoles = true;
            }
            duration -= Time.deltaTime;
            yield return null;
        }
        ignoresBlackHoles = false;
        effect.GetComponent<ParticlesEffectController>().StopEmitting();


    }

    /// <summary>
    /// Slows down time
    /// </summary>
    /// <param name="duration">Duration of slow down</param>
    public void StartTimeSlower(float duration = 10)
    {
        // Takes timescale to 0.75 over one real second, then schedules the return to normal after
        // the delay.
        WarpTime(0.75f, 1f);
        if (!TimeSlowerEffect)
            TimeSlowerEffect = TimeSlowerEffectPrefab.Spawn(transform);
        StopTimeSlower(duration);
    }

    public void StopTimeSlower(float delay)
    {
        StartCoroutine(CR_StopTimeSlower(delay));
    }

    IEnumerator CR_StopTimeSlower(float delay)
    {
        // The delay is counted in unscaled seconds, so the slowdown itself does not make it
        // longer.
        yield return FentaTia.GeekyExtensions.WaitForUnscaledSeconds(delay);
        // Brings timescale back to 1 over two real seconds.
        WarpTime(1f, 2f);
        if (TimeSlowerEffect)
            TimeSlowerEffect.GetComponent<ParticlesEffectController>().StopEmitting();

        speedUpSound.Play(true);
    }

    /// <summary>
    /// Speed boost.
    /// </summary>
    public void SpeedBoost(bool shieldActive, float duration = 8)
    {
        StartCoroutine(CR_SpeedBoost(shieldActive, duration));

    }

    /// <summary>
    /// Takes timescale to 2 with a shield or to 1.65 without one, waits d−1 scaled seconds, then
    /// returns to 1. Bonus spawning is held for the whole boost. Example: d = 8 without a shield
    /// waits 7 scaled seconds, roughly 4.3 real seconds.
    /// </summary>
    IEnumerator CR_SpeedBoost(bool shieldActive, float d)
    {
        if (shieldActive)
            Shield.instance.Activate(d);

        CameraShaker.instance.shake = 1;
        CameraShaker.instance.shakeAmount = 0.05f;
        CameraShaker.instance.decreaseFactor = 0f;
        speedUpSound.Play(true);
        isSpeedBoosted = true;
        BonusSpawner.instance.holdBonusSpawn = true;

        WarpTime(shieldActive ? 2 : 1.65f, 1f);

        yield return new WaitForSeconds(d - 1);

        WarpTime(1f, 1f);

        CameraShaker.instance.shake = 0;
        speedDownSound.Play(true);
        isSpeedBoosted = false;
        BonusSpawner.instance.holdBonusSpawn = false;
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Time warping utility, gradually changes current timescale to new one.
    /// </summary>
    /// <param name="newTimeScale">New timescale we want to set</param>
    /// <param name="transitionDuration">Duration of transition</param>
    /// <param name="lerpValue">Should we use linear interpolation?</param>
    public void WarpTime(float newTimeScale, float transitionDuration, bool lerpValue = true)
    {
        // Starts the ramp coroutine; the ramp ignores lerpValue.
        StartCoroutine(CR_WarpTime(newTimeScale, transitionDuration, lerpValue));
    }

    /// <summary>
    /// Time is counted in unscaled seconds, so changing the timescale does not change how long the
    /// ramp takes. Example: a ramp from 1 to 0.75 over one second is at 0.875 after half a second.
    /// A duration of 0 skips the loop and sets the value at once. Two ramps running together both
    /// write timeScale every frame.
    /// </summary>
    IEnumerator CR_WarpTime(float v, float duration, bool lerp = true)
    {
        float startTime = Time.timeScale;
        float timer = 0;

        while (timer < duration)
        {
            Time.timeScale = Mathf.Lerp(startTime, v, timer / duration);
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        Time.timeScale = v;
    }

    #endregion

    /// <summary>
    /// The zap lasts as long as the zap prefab's sound clip.
    /// </summary>
    public void Zap(float damage)
    {
        // zapDamagePrefab
        StartCoroutine(CR_Zap(damage, zapDamagePrefab.GetComponent<AudioSource>().clip.length));
    }

    public void Zap(float damage, float duration)
    {
        // zapDamagePrefab
        StartCoroutine(CR_Zap(damage, duration));
    }

    // Zap damage (laser), prevents player from moving and makes him unable to receive power ups.
    IEnumerator CR_Zap(float damage, float duration)
    {
        // Both hooks are ignored and the ship is held still for the zap's duration. The
        // one-argument overload uses the length of the prefab's sound clip as the duration.
        GameObject zapEffect = zapDamagePrefab.Spawn(PlayerController.instance.transform.position, Quaternion.identity, false);
        IgnoreHook(Evildrone.HookEnum.left);
        IgnoreHook(Evildrone.HookEnum.right);

        zapEffect.transform.SetParent(trans);
        // Stops any drift, since Update will not run Movement while canMove is false.
        rb.velocity = Vector2.zero;
        canMove = false;
        // Hit may kill the player; the coroutine still waits, turns canMove back on and removes
        // the effect.
        instance.Hit(damage);
        yield return new WaitForSeconds(duration);
        canMove = true;
        // Clears both hooks, including any set by other callers.
        StopIgnoringHooks();
        Destroy(zapEffect);
    }

    /// <summary>
    /// Healing is capped at BaseHP: HP 1 healed by 5 with BaseHP 3 gives 3. Above half HP the
    /// sparks are stopped, spawning them first if they are missing. Clearing playerLowHP_notify
    /// lets the next drop into low HP warn again.
    /// </summary>
    public void healPlayer(float healAmount)
    {
        // Do not heal if player already has full HP
        if (HP == BaseHP)
            return;

        HP = HP + healAmount > BaseHP ? BaseHP : HP + healAmount;
        if (HP > BaseHP / 2.0f)
        {
            if (!sparks)
            {
                GameObject sparksInst = sparksPrefab.Spawn(transform);
                sparks = sparksInst.GetComponent<ParticleSystem>();
            }

            sparks.Stop(true);
            animator.SetBool("lowHP", false);
        }

        GUI_playerHP.GetComponent<HpBar>().setVisualHP(HP, BaseHP);

        // If animation went smooth, correct ship rotation
        if (transform.rotation.eulerAngles != Vector3.zero)
            transform.rotation = Quaternion.identity;
        playerLowHP_notify = false;
    }

    /// <summary>
    /// The warning fires only when HP after the hit is above 0 and at most a quarter of BaseHP.
    /// Example with BaseHP 3: HP 1.5 hit by 1 ends at 0.5 and warns; hit by 2 it ends at -0.5, does
    /// not warn and dies.
    /// </summary>
    public void Hit(float damage, bool shakeCamera = true)
    {

        if (HP - damage <= BaseHP / 4.0f && HP - damage > 0 && playerLowHP_notify == false)
        {
            if (!sparks)
            {
                GameObject sparksInst = sparksPrefab.Spawn(transform);
                sparks = sparksInst.GetComponent<ParticleSystem>();
            }

            sparks.Play(true);
            animator.SetBool("lowHP", true);
            LowHPNotifier.Play();
            playerLowHP_notify = true;

        }



        HP -= damage;

        if (OnPlayerHit != null)
        {
            OnPlayerHit(damage, HP);
        }

        // HP Decrement, shake camera
        if (shakeCamera && CameraShaker.instance.shake == 0)
        {
            CameraShaker.instance.shakeAmount = damage * hitShakeAmount;
            CameraShaker.instance.decreaseFactor = 1f;
            CameraShaker.instance.shake = 0.5f;
        }

        GUI_playerHP.GetComponent<HpBar>().setVisualHP(HP, BaseHP);

        // Player is dead
        if (HP <= 0)
        {
            // HP can end below zero, and Die is called for any value at or under zero.
            Die();
        }
    }

    /// <summary>
    /// Raises the event first, then marks the player dead, saves the score, hides the ship and
    /// disables its collider and audio. It then offers a revive or flags game over.
    /// </summary>
    public void Die(GameObject killerObject = null)
    {
        Debug.Log("Player is dead.");

        if (OnPlayerDie != null)
        {
            OnPlayerDie(killerObject);
        }

        isAlive = false;

        // Negative scores are saved as 0; the rest are truncated to int.
        GameExtensions.SetPlayerScore((GameMechanics.instance.game_PlayerScore > 0) ? (int)GameMechanics.instance.game_PlayerScore : 0, true);

        // Remove particles after death FANCY_EFFECT. Usually ship trail
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            // Removes only the ParticleSystem components, not their GameObjects.
            Destroy(p);
        }

        if (FB.IsLoggedIn)
        {
            FBScore scoreObj = new FBScore();
            scoreObj.SetScore(GameExtensions.GetPlayerScore(true));
        }

        spriteRenderer.enabled = false;
        GetComponent<PolygonCollider2D>().enabled = false;
        transform.localScale = new Vector3(1, 1, 1);

        // Needs at least two AudioSources on this object or its children.
        GetComponentsInChildren<AudioSource>()[0].enabled = false;
        GetComponentsInChildren<AudioSource>()[1].enabled = false;



        SetActivePlayerHPBar(false);

        // The large explosion appears only when no killer object was given.
        if (killerObject == null)
            Instantiate(GameMechanics.instance.explosion_large, transform.position, Quaternion.identity);

        // The revive offer comes only once per life cycle and only when online; otherwise game
        // over is flagged.
        if (!reviveUsed && GameExtensions.isOnline())
            StartCoroutine(CR_StartRevive(1.5f));
        else
            GameMechanics.instance.game_isGameover = 1;
    }

    /// <summary>
    /// Marks the revive as used before the window appears. On the first authenticated death the
    /// flag is stored before the achievement report, so the report is tried once. The callback
    /// gives 5 coins whatever success value it gets.
    /// </summary>
    IEnumerator CR_StartRevive(float delay)
    {

        yield return new WaitForSeconds(delay);
        reviveUsed = true;
        GameMechanics.instance.show_GUIMenu(GameMechanics.instance.pref_ReviveWindow);

        if (Social.localUser.authenticated)
        {
            if (PlayerPrefs.GetInt("firstDeath") == 0)
            {
                PlayerPrefs.SetInt("firstDeath", 1);
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100, (bool success) =>
                {
                    StoreAsset.COINS_CURRENCY.Give(5);
                });
            }

        }

        yield return null;
    }

    public bool reviveUsed { get; private set; }
    /// <summary>
    /// The ship comes back at a fixed spot with scale 1; Start's camera-based scaling is not
    /// applied again. The shield and the blink coroutine cover the ship while it returns.
    /// </summary>
    public void Revive()
    {
        isAlive = true;
        canMove = true;

        trans.position = new Vector3(0, -3.16f, -5);
        trans.localScale = new Vector3(1, 1, 1);

        SetActivePlayerHPBar(true);
        StartCoroutine(ActivateColliderWithDelay(3f));

        playerShield.Spawn(trans);

        if (ShipType == GameExtensions.GetShipType(StoreAsset.SHIP7_GOOD.ItemId))
        {
            // Activate SteamPunk Effect
            GameObject steamPunkEffect = SteamPunkEffectPrefab.Spawn(transform);
            steamPunkEffect.transform.position = SteamPunkEffectPrefab.transform.position;
        }


        // Re-enables only the sources on this object, while Die disabled sources found in children
        // too.
        foreach (AudioSource aud in GetComponents<AudioSource>())
        {
            aud.enabled = true;
        }

        audioLoopEngine.Play();
        // After death HP is at or below zero, so healPlayer's full-HP early return does not fire
        // and HP goes back to BaseHP.
        healPlayer(BaseHP);

    }

    /// <summary>
    /// The sprite is toggled every 0.1 s, about 30 times for 3 s. It then stays visible for one
    /// more second before the collider is turned on and made solid and invulnerability ends.
    /// </summary>
    IEnumerator ActivateColliderWithDelay(float invulnerableTime)
    {
        isInvlunerable = true;
        float elapsedTime = 0f;
        float timeStep = 0.1f;

        healPlayer(BaseHP);
        while (elapsedTime < invulnerableTime)
        {
            if (spriteRenderer.enabled)
                spriteRenderer.enabled = false;
            else
                spriteRenderer.enabled = true;

            elapsedTime += timeStep;
            yield return new WaitForSeconds(timeStep);
        }

        if (elapsedTime >= invulnerableTime)
        {
            spriteRenderer.enabled = true;
            yield return new WaitForSeconds(1f);
            GetComponent<PolygonCollider2D>().enabled = true;
            GetComponent<Collider2D>().isTrigger = false;
            isInvlunerable = false;
        }
    }

    /// <summary>
    /// Pins y to -π every frame for the given scaled duration.
    /// </summary>
    public void FixYPos(float fixingDuration = 3)
    {
        StartCoroutine(CR_FixYPos(fixingDuration));
    }

    IEnumerator CR_FixYPos(float fixingDuration = 3)
    {
        float t = 0;
        while (t < fixingDuration)
        {
            trans.position = new Vector3(trans.position.x, -Mathf.PI, trans.position.z);
            t += Time.deltaTime;
            yield return null;
        }
    }

    // Controls & Movement
    void Movement()
    {
        // Runs before the visibility check, so x stays clamped and y stays at -π even while the
        // sprite is hidden.
        trans.position = new Vector3(
                Mathf.Clamp(trans.position.x, playerBorders.x, playerBorders.y),
                -Mathf.PI,
                trans.position.z);

        // Nothing below runs while the sprite is not visible. That is the case after death and on
        // the frames when the revive blink has hidden it.
        if (spriteRenderer.isVisible)
        {
            #region Clamping

            if (trans.position.x <= playerBorders.x)
                trans.position = new Vector2(playerBorders.x, trans.position.y);
            else if (trans.position.x >= playerBorders.y)
                trans.position = new Vector2(playerBorders.y, trans.position.y);

            #endregion

            #region Velocity

            // Keys mode, and tap mode on desktop, read the Horizontal axis; a speed boost halves
            // the result.
            if (controlType == "keys" || (SystemInfo.deviceType == DeviceType.Desktop && controlType == "tap"))
            {
                speed = Input.GetAxis("Horizontal");

                if (isSpeedBoosted)
                    speed = speed / 2;

                rb.velocity = new Vector2(speed * maxSpeed, rb.velocity.y);
            }

            else if (controlType == GameExtensions.ControlTypes.tap.ToString())
            {
                // With exactly one touch, speed moves 10% of the way toward 1 on the right half or
                // -1 on the left half each frame. Example from 0: 0.1, then 0.19. Two or more
                // touches leave speed as it is.
                if (Input.touchCount == 1)
                {

                    if (Input.GetTouch(0).position.x > Screen.width / 2f)
                    {
                        if (Input.GetTouch(0).position.y < Screen.height + Screen.height / 3)
                            speed = Mathf.Lerp(speed, 1, 0.1f);
                    }

                    if (Input.GetTouch(0).position.x < Screen.width / 2f)
                    {
                        if (Input.GetTouch(0).position.y < Screen.height + Screen.height / 3)
                            speed = Mathf.Lerp(speed, -1, 0.1f);
                    }

                }
                else if (Input.touchCount == 0)
                {
                    speed = Mathf.Lerp(speed, 0, 0.1f);
                }

                rb.velocity = new Vector2(speed * maxSpeed, rb.velocity.y);
            }

            else if (controlType == GameExtensions.ControlTypes.rotate.ToString())
            {
                // Speed here only drives tilt and sound; velocity uses raw acceleration. Example:
                // 0.2 × 24 × 4 gives 19.2.
                speed = Mathf.Lerp(speed, (Input.acceleration.x * 10), 0.1f);
                rb.velocity = new Vector2(Input.acceleration.x * maxSpeed * 4, rb.velocity.y);
            }

            else if (controlType == GameExtensions.ControlTypes.drag.ToString())
            {
                playerBounds.center = new Vector3(trans.position.x, trans.position.y, 0);

                if (TouchSimulator.GetTouches().Capacity > 0)
                {
                    touchScreenPosition = new Vector2(TouchSimulator.GetTouches()[0].position.x, TouchSimulator.GetTouches()[0].position.y);
                    Vector2 touchWorldPosition = Camera.main.ScreenToWorldPoint(touchScreenPosition);
                    Vector2 hitPos = Vector2.zero;

                    TouchPhase touchPhase = TouchSimulator.GetTouches()[0].phase;

                    bool touchInPlayerBounds = playerBounds.Contains(touchWorldPosition);
                    bool canPerformDeltaAction = touchPhase == TouchPhase.Moved && !(trans.position.x == touchWorldPosition.x);

                    if (touchInPlayerBounds && touchPhase == TouchPhase.Began)
                        canTouchMove = true;

                    else if (touchPhase == TouchPhase.Ended)
                    {
                        canTouchMove = false;
                        hitPos = touchWorldPosition;
                    }

                    if (canTouchMove && canPerformDeltaAction)
                    {

                        if (speed != maxSpeed)
                            speed = Mathf.Lerp(hitPos.x, (touchWorldPosition.x - (trans.position.x)), dragLerpTime);
                        else
                            speed = maxSpeed;

                    }

                }

                // No touch
                if (TouchSimulator.GetTouches().Capacity == 0)
                {
                    // Eases velocity and speed toward zero; the velocity is then set again from
                    // speed just below.
                    rb.velocity = Vector2.Lerp(rb.velocity, new Vector2(0, 0), dragLerpTime);
                    speed = Mathf.Lerp(speed, 0, dragLerpTime);
                }

                rb.velocity = new Vector2(speed * maxSpeed, rb.velocity.y);
            }

            #endregion

            // Background particles fall faster as the ship moves faster, except in rotate mode.
            if (controlType != "rotate")
                bgParticles.gravityModifier = Mathf.Abs(speed);

            #region Rotation

            // Within ±0.3 speed the ship turns back upright. The shield's target (0,0,0,-1) is the
            // same rotation as identity, because q and -q are the same rotation.
            if (speed <= 0.3f && speed >= -0.3f)
            {
                // Smoothly turns player to default position.
                if (playerShieldTransform)
                    playerShieldTransform.rotation = Quaternion.Slerp(playerShieldTransform.rotation, new Quaternion(0, 0, 0, -1), Time.deltaTime * 7);

                trans.rotation = Quaternion.Slerp(trans.rotation, new Quaternion(0, 0, 0, 1), Time.deltaTime * 7);
            }

            // Rotate objects.
            else if ((trans.rotation.eulerAngles.z < rotAngle) || (trans.rotation.eulerAngles.z > 360 - rotAngle))
            {
                Vector3 howToRotate = new Vector3(0, 0, -speed * 11);
                trans.Rotate(howToRotate * rotAngle * 0.01f * rotAccel);
                playerShieldTransform.Rotate((-howToRotate) * 0.15f * rotAccel);

                // Score grows by 0.1 each frame the ship tilts, outside boss fights, so it depends
                // on frame rate.
                if (!GameMechanics.isBossFight)
                    GameMechanics.instance.game_PlayerScore += 0.1f;

                if (exceededAngle)
                    exceededAngle = false;
            }
            else
            { // we can't rotate more than that!
                if (!exceededAngle)
                    exceededAngle = true;
            }

            #endregion
        }
    }

    /// <summary>
    /// True once the tilt limit is reached; cleared when tilting within the limit resumes, and left
    /// as is in the upright dead zone.
    /// </summary>
    public bool exceededAngle { get; private set; }

    // player hooked by big orca ship evildrone
    void OnTriggerEnter2D(Collider2D coll)
    {
        // Hooks are recognised by GameObject name, and a single trigger entry raises the event for
        // at most one side.
        if (ignoreLeftHook == false && coll.gameObject.name == "HookLeft")
        {
            if (OnPlayerHooked != null)
            {
                OnPlayerHooked(Evildrone.HookEnum.left);
            }
        }

        else if (ignoreRightHook == false && coll.gameObject.name == "HookRight")
        {
            if (OnPlayerHooked != null)
            {
                OnPlayerHooked(Evildrone.HookEnum.right);
            }
        }
    }
}
