using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared boss lifecycle: arrival setup, retreat timer, damage, death and speech. Subclasses supply
/// the attack pattern and the reaction to player hits.
/// </summary>
public abstract class Boss : MonoBehaviour
{
    /********************************************************/

    #region EventHandler

    /// <summary>
    /// Handler for boss events
    /// </summary>
    public delegate void BossEventHandler();

    /// <summary>
    /// Invoked when the boss object is ready to act
    /// </summary>
    public static event BossEventHandler OnBossReady;

    /// <summary>
    /// Invoked when the boss object is ready to die
    /// </summary>
    public static event BossEventHandler OnBossDie;

    #endregion

    /********************************************************/

    #region Inspector Fields

    [Header("Common boss fields")]

    [Tooltip("Main object will be linked to the Monkey object")]
    public Transform MonkeyAnchor;

    [SerializeField]
    protected Transform speechBubbleAnchor;

    public AudioClip MusicTheme;

    /// <summary>
    /// How many hits will be enought to destroy the boss (in percents)
    /// </summary>
    [SerializeField]
    protected float HP = 2f;

    /// <summary>
    /// Time in seconds, when the boss will stop it's attack pattern and retreat automatically
    /// </summary>
    [SerializeField]
    protected float retreatTime = 110;

    /// <summary>
    /// Starting HP captured in Awake, used for the HP bar ratio and the half-health checks in
    /// subclasses.
    /// </summary>
    protected float baseHP;

    protected GameObject HPBar;

    /// <summary>
    /// HPBar offset vector if the boss is bigger than usual
    /// </summary>
    [SerializeField]
    protected Vector2 HPBarOffset;

    #endregion

    /********************************************************/
    #region Public Properties

    public Transform SpeechBubbleAnchor
    {
        get { return speechBubbleAnchor; }
    }

    [HideInInspector]
    public bool canAct = true;
    protected bool isRetreating;

    #endregion

    /********************************************************/

    #region Private Fields

    protected Transform trans;
    protected Animator animator;
    protected AudioSource audio;
    protected AudioSource audioPhrases;

    #endregion

    /********************************************************/

    # region MonoBehaviour Functions

    protected virtual void Awake()
    {
        // Basic components
        trans = transform;
        // Subclasses call animator without null checks, so an Animator must exist on this object
        // or a child.
        animator = GetComponentInChildren<Animator>();

        if (GetComponent<AudioSource>())
            audio = GetComponent<AudioSource>();

        // A second source keeps phrases from cutting off the boss's main audio.
        if (!audioPhrases)
        {
            audioPhrases = gameObject.AddComponent<AudioSource>();
            audioPhrases.loop = false;
            audioPhrases.playOnAwake = false;
        }

        // Vars
        baseHP = HP;
        // GameMechanics.instance is dereferenced here before the null check below, so a missing
        // instance fails on this line first.
        HPBar = GameStaticExtensions.Spawn(GameMechanics.instance.HPBarPrefab, true);
        HPBar.GetComponent<HpBar>().target = transform;
        HPBar.GetComponent<HpBar>().SetOffset(HPBarOffset);

        if (GameMechanics.instance)
            GameMechanics.isBossFight = true;
        else
        {
            Debug.LogError("Cannot find GameMechanics.instance");
            Destroy(gameObject);
        }

        MusicController.Play(MusicTheme, 2f, 1, 0f);
        PlayerController.OnPlayerHit += onPlayerHit;

        // The retreat timer starts at spawn, so the arrival sequence counts toward retreatTime.
        StartCoroutine(CR_RetreatTimer(retreatTime));
    }

    IEnumerator CR_RetreatTimer(float delay)
    {
        yield return new WaitForSeconds(delay);
        BossRetreat();
    }

    /// <summary>
    /// Fires the static OnBossReady event, so every subscribed boss reacts, not only this one.
    /// </summary>
    protected void BossReady()
    {
        // Call the events handler
        if (OnBossReady != null)
            OnBossReady.Invoke();

        // Enable boss pattern
        if (!canAct)
            canAct = true;

        // Generate a MONKEY :)
        if (!GameMechanics.wasMonkeyUsed && GameExtensions.UseBonusItem(StoreAsset.MONKEY_GOOD.ItemId))
        {
            // The monkey bonus is consumed at most once per fight, tracked by
            // GameMechanics.wasMonkeyUsed.
            Instantiate(GameMechanics.instance.MonkeyPrefab, new Vector3(-2f, -Camera.main.aspect * Camera.main.orthographicSize * 2, 0), Quaternion.identity);
            GameMechanics.wasMonkeyUsed = true;
        }
    }

    // Register boss die event
    protected virtual void OnDestroy()
    {
        // Static event subscription must be removed here or the destroyed boss would still receive
        // player hits.
        PlayerController.OnPlayerHit -= onPlayerHit;

        // Common boss code
        GameMechanics.isBossFight = false;
        MusicController.Stop(1f);
    }

    #endregion

    /********************************************************/

    #region Protected Methods

    /// <summary>
    /// A coroutine that handles boss attack pattern.
    /// </summary>
    protected abstract IEnumerator CR_BossPattern(float delay = 2f);

    /// <summary>
    /// Plays default sound for the boss from player hit
    /// </summary>
    protected abstract void onPlayerHit(float damage, float playerHP);

    #endregion

    /********************************************************/

    #region Public Methods

    /// <summary>
    /// Does damage to the boss
    /// </summary>
    /// <param name="damage"></param>
    public virtual void BossHit(float damage = 0.1f)
    {
        // A boss already brought down takes no more hits before its destruction finishes.
        if (HP <= 0)
            return;
        HP -= damage;
        HPBar.GetComponent<HpBar>().setVisualHP(HP, baseHP);

        if (HP <= 0)
        {
            BossDie();
        }
    }

    /// <summary>
    /// Kills the boss
    /// </summary>
    protected virtual void BossDie()
    {
        // Call the events handler
        if (OnBossDie != null)
            OnBossDie.Invoke();

        // Spawn the bonus near the boss death point
        GameStaticExtensions.Spawn(CoinSpawner.Instance.pointsRewardPrefab, trans.position, Quaternion.identity);

        // The large explosion is scaled three times wider and taller to match the boss size.
        GameObject go = GameStaticExtensions.Spawn(GameMechanics.instance.explosion_large, trans.position, Quaternion.identity);
        go.transform.localScale = new Vector3(3, 3, 1);

        Destroy(gameObject);
    }

    /// <summary>
    /// Disables boss pattern execution
    /// </summary>
    public virtual void BossRetreat(float destroyTime = 5)
    {
        isRetreating = true;
        canAct = false;
        AsteroidSpawner.instance.EnableDelayed(3);

        // Destruction is delayed so a subclass can play its exit movement first.
        Destroy(gameObject, destroyTime);
    }

    /// <summary>
    /// Makes the boss to say a phrase
    /// </summary>
    public void Say(string phrase, AudioClip audioClipPhrase = null, bool appearsRandom = false)
    {
        // With appearsRandom the phrase shows about half the time; otherwise it always shows.
        if (appearsRandom && UnityEngine.Random.Range(0f, 1f) > 0.5f || !appearsRandom)
        {
            GameObject go = GameStaticExtensions.Spawn(GameMechanics.instance.PhraseCloudPrefab);
            UIPhraseCloud cloud = go.GetComponent<UIPhraseCloud>();
            cloud.target = speechBubbleAnchor;
            cloud.phrase = phrase;

            // A new voice clip is skipped while another is still playing, though the text bubble
            // still appears.
            if (audioClipPhrase && !audioPhrases.isPlaying)
            {
                audioPhrases.clip = audioClipPhrase;
                audioPhrases.Play();
            }
        }
    }

    public float GetHP() { return HP; }
    public float GetBaseHP() { return baseHP; }

    #endregion
}
