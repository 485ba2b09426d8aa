/*
 * Runs the Evildrone boss fight. Start slides the boss in from above, greets the player and calls
 * BossReady, whose static OnBossReady event starts the attack pattern here. The pattern loops
 * until retreat, choosing a sequence of hook swings from the player's horizontal position. On its
 * first pass it starts periodic full rocket salvos, and once HP falls below half it starts a
 * faster rocket routine. canAct is shared by every routine: opening or closing the mouth hatch
 * clears it for the animation, and each loop waits while it is false. After retreat the boss
 * slides back up off-screen.
 */
using UnityEngine;
using System;
using System.Collections;
using FentaTia;
using Object = UnityEngine.Object;

public class Evildrone : Boss
{
    #region Private Fields

    #region Sounds

    /// <summary>
    /// Toggled by CR_ToggleMouthHatch; the fire routines check it so that they open the hatch
    /// before launching rockets.
    /// </summary>
    bool isHatchClosed = true;

    #endregion

    #endregion

    #region Inspector Fields

    [Header("Evildrone settings")]
    [SerializeField]
    float attackPauseDelay = 1;

    #region Sounds

    public AudioClip hiSound;
    public AudioClip mouthSound;

    public AudioClip hitSound;

    public AudioClip hookInitSound;
    public AudioClip alarmSound;

    public AudioClip[] laughSounds;
    /// <summary>
    /// Read by EvildroneHookSound through the static instance.
    /// </summary>
    public AudioClip[] hookSounds;

    #endregion

    #region Phrases

    /// <summary>
    /// BossHit indexes this at random, so it needs at least one entry.
    /// </summary>
    [Multiline]
    public string[] hitPhrases;

    [Multiline]
    public string[] playerHitPhrases;

    #endregion

    #region Attack Objects

    public Transform mouthHatch;
    public GameObject evildroneRocketPrefab;
    /// <summary>
    /// CR_AggressiveRocketFire uses indices 0 through 4, so at least five holes are needed; salvos
    /// use the first count entries in order.
    /// </summary>
    public Transform[] rocketHoles;

    #endregion

    #endregion

    #region Public Fields

    public static Evildrone instance;

    #endregion

    #region MonoBehaviour Functions

    protected override void Awake()
    {
        base.Awake();
        // Set after base.Awake, so the last Evildrone to wake becomes the one other scripts reach.
        instance = this;
    }

    /// <summary>
    /// Each name is passed through ToString as an animator trigger, so it must match a trigger in
    /// the controller.
    /// </summary>
    public enum HookAnimations { hook_left_1, hook_left_2, hook_right_1, hook_right_2, hook_both_1, hook_both_2 }
    public enum HookEnum { left, right }

    IEnumerator Start()
    {
        // Both subscriptions are removed in OnDestroy, and OnBossReady is also removed in BossDie.
        Boss.OnBossReady += Evildrone_OnBossReady;
        PlayerController.OnPlayerHooked += onPlayerHooked;

        // Asteroids are paused for the fight and re-enabled after death or retreat.
        AsteroidSpawner.instance.enabled = false;

        // Move the boss down to the begining position
        float moveTimer = 0;
        // Starting at two camera widths plus the collider height keeps the boss fully off-screen;
        // with cameraWidth 5 and a height of 3 it slides from y=13 to y=5 over two seconds.
        Vector3 startPos = new Vector3(0, GameExtensions.cameraWidth * 2 + GetComponent<Collider2D>().bounds.size.y, trans.position.z);
        Vector3 endPos = new Vector3(0, GameExtensions.cameraWidth, trans.position.z);

        while (moveTimer <= 2)
        {
            trans.position = Vector3.Lerp(startPos, endPos, moveTimer / 2f);
            moveTimer += Time.deltaTime;
            yield return null;
        }

        // Play the hook init sound
        GameStaticExtensions.Play(hookInitSound, true);

        // Say "Hi, I'm the Evildrone" Phrase
        Say("I am the \nEvildrone", hiSound);

        // Wait until the phrase is being displayed
        yield return new WaitForSeconds(3);

        // Start boss pattern and boss death timer
        BossReady();
    }

    void Evildrone_OnBossReady()
    {
        StartCoroutine(CR_BossPattern());
    }

    protected override void OnDestroy()
    {
        Boss.OnBossReady -= Evildrone_OnBossReady;
        PlayerController.OnPlayerHooked -= onPlayerHooked;
        base.OnDestroy();
    }

    #endregion

    #region Hook Attack Functions

    /// <summary>
    /// Sets every trigger in the same frame without waiting, unlike CR_Hook, which spaces the
    /// swings out.
    /// </summary>
    public void Hook(params Evildrone.HookAnimations[] hookAnimations)
    {
        for (int i = 0; i < hookAnimations.Length; i++)
        {
            animator.SetTrigger(hookAnimations[i].ToString());
        }
    }

    /// <summary>
    /// Hook the player.
    /// </summary>
    /// <param name="hookAnimations"></param>
    /// <returns></returns>
    IEnumerator CR_Hook(params Evildrone.HookAnimations[] hookAnimations)
    {
        for (int i = 0; i < hookAnimations.Length; i++)
        {
            // Each swing takes attackPauseDelay + 0.5 seconds plus the current clip length minus
            // 0.5; with delay 1 and a 2-second clip that is 3 seconds, plus 1 second after the
            // last swing.
            animator.SetTrigger(hookAnimations[i].ToString());

            yield return new WaitForSeconds(attackPauseDelay + 0.5f); // Wait until the hand will hit the border
            // The clip is read from layer 0 after the first wait, so it is whatever clip is
            // playing at that moment.
            yield return new WaitForSeconds(animator.GetCurrentAnimatorClipInfo(0)[0].clip.length - 0.5f);   // Wait until hand will be hidden and boss will be ready to act again
        }

        yield return new WaitForSeconds(attackPauseDelay);
    }

    void onPlayerHooked(HookEnum hook)
    {
        // Holds the player's Y via FixYPos(3f) and zaps for a quarter of BaseHP, for example 25
        // out of 100.
        PlayerController.instance.FixYPos(3f);
        PlayerController.instance.Zap(PlayerController.instance.BaseHP / 4);
    }

    IEnumerator CR_DisableHook(HookEnum hook, float delay = 2)
    {
        // Makes the player ignore the given hook for delay seconds, then restores it.
        PlayerController.instance.IgnoreHook(hook);
        yield return new WaitForSeconds(delay);
        PlayerController.instance.StopIgnoringHook(hook);
    }

    #endregion

    #region Rocket Attack Functions

    /// <summary>
    /// Open fire from the chosen cannons
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="cannonIndices"></param>
    public void OpenFire(float delay = 0.25f, params int[] cannonIndices)
    {
        // Returns immediately; the shots happen over time in the coroutine.
        StartCoroutine(CR_OpenFire(delay, cannonIndices));
    }

    /// <summary>
    /// Open fire from the chosen cannons
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="cannonIndices"></param>
    /// <returns></returns>
    IEnumerator CR_OpenFire(float delay = 0.25f, params int[] cannonIndices)
    {
        // Opening the hatch clears and then sets canAct, so the check below sees the state after
        // the animation.
        if (isHatchClosed)
            yield return StartCoroutine(CR_ToggleMouthHatch(1.25f));

        if (canAct && !isRetreating)
        {
            for (int i = 0; i < cannonIndices.Length; i++)
            {
                // Indices can repeat, and each shot also spawns a smoke puff at 0.4 scale before
                // waiting delay seconds.
                GameStaticExtensions.Spawn(evildroneRocketPrefab, rocketHoles[cannonIndices[i]].position, Quaternion.identity);
                var smoke = GameStaticExtensions.Spawn(GameMechanics.instance.explosion_small, rocketHoles[cannonIndices[i]].transform.position, Quaternion.identity);
                smoke.transform.localScale = Vector2.one * 0.4f;
                yield return new WaitForSeconds(delay);
            }
        }
        else yield return null;
    }

    /// <summary>
    /// Open fire from all of the cannons in the series
    /// </summary>
    /// <param name="count"></param>
    /// <param name="duration"></param>
    public void OpenFireSeries(int count = 1, float duration = 0.25f)
    {
        StartCoroutine(CR_OpenFireSeries(count, duration));
    }

    /// <summary>
    /// Open fire from all of the cannons in the series
    /// </summary>
    /// <param name="count"></param>
    /// <param name="duration"></param>
    IEnumerator CR_OpenFireSeries(int count = 1, float duration = 0.25f)
    {
        // Toggles without checking isHatchClosed, so starting from closed it opens here and closes
        // again at the end.
        yield return StartCoroutine(CR_ToggleMouthHatch(1.25f));

        if (canAct && !isRetreating)
        {
            for (int i = 0; i < count; i++)
            {
                GameStaticExtensions.Spawn(evildroneRocketPrefab, rocketHoles[i].position, Quaternion.identity);
                var smoke = GameStaticExtensions.Spawn(GameMechanics.instance.explosion_small, rocketHoles[i].transform.position, Quaternion.identity);
                smoke.transform.localScale = Vector2.one * 0.4f;
                yield return new WaitForSeconds(duration);
            }
        }

        // The closing toggle runs at speed 1.6, slightly faster than the opening.
        yield return StartCoroutine(CR_ToggleMouthHatch(1.6f));
    }

    #endregion

    #region Mouth Hatch Animation

    IEnumerator CR_ToggleMouthHatch(float speed = 1.25f)
    {
        float t = 0;
        // A local y of exactly 0 counts as closed and moves toward up; any other value moves back
        // to zero.
        Vector3 startPos = mouthHatch.localPosition.y == 0 ? Vector3.zero : Vector3.up;
        Vector3 endPos = mouthHatch.localPosition.y == 0 ? Vector3.up : Vector3.zero;

        canAct = false;
        AudioSource.PlayClipAtPoint(mouthSound, trans.position);

        // Lasts mouthSound.length divided by speed; a 1-second clip at speed 1.25 takes 0.8
        // seconds.
        while (t < mouthSound.length)
        {
            mouthHatch.localPosition = Vector3.Lerp(startPos, endPos, t / (mouthSound.length));

            t += Time.deltaTime * speed;

            yield return null;
        }

        canAct = true;
        isHatchClosed = !isHatchClosed;

        // Snaps to the end because the last loop step can stop slightly short of it.
        mouthHatch.localPosition = endPos;
    }

    #endregion

    #region Boss Attack Pattern

    // The attack pattern for Evildrone
    protected override IEnumerator CR_BossPattern(float delay = 3f)
    {
        // These flags make each rocket routine start only once per fight.
        bool isFireOpened = false;
        bool isAggressiveRocketFire = false;

        while (!isRetreating)
        {
            if (canAct)
            {
                float px = PlayerController.instance.trans.position.x;
                Vector2 b = PlayerController.instance.playerBorders;

                // Left hook attack
                if (px < b.x / 2f)
                {
                    yield return StartCoroutine(
                        CR_Hook(

                            HookAnimations.hook_left_1,
                            HookAnimations.hook_right_2,
                            HookAnimations.hook_both_1

                            )
                    );
                }
                    // Both hooks attack
                else if (px > b.x / 2f && px < b.y / 2f)
                {
                    yield return StartCoroutine(
                        CR_Hook(

                            HookAnimations.hook_both_2,
                            HookAnimations.hook_both_1

                            )
                    );
                }
                    // Right hook attack
                else if (px > b.y / 2f)
                {
                    yield return StartCoroutine(
                        CR_Hook(

                            HookAnimations.hook_right_1,
                            HookAnimations.hook_left_2,
                            HookAnimations.hook_both_2

                            )
                    );
                }

                // Increase firerate, if boss hp is less, then a half
                if (!isAggressiveRocketFire && HP < baseHP / 2f)
                {
                    // Once started, this routine keeps running until retreat, so its salvos and
                    // alarms repeat until the fight ends.
                    isAggressiveRocketFire = true;
                    StartCoroutine(CR_AggressiveRocketFire());
                }

                // Open fire from all rockets
                if (!isFireOpened)
                {
                    isFireOpened = true;
                    // This salvo routine stops by itself once HP drops to half, handing over to
                    // the aggressive fire.
                    StartCoroutine(CR_DelayedRocketFire());
                }
            }
            // Yields each frame so the loop does not block while canAct is false.
            yield return null;
        }

        float moveTimer = 0;
        Vector3 startPos = new Vector3(0, trans.position.y, trans.position.z);
        // Retreat destroys the boss after 5 seconds by default, so this 2-second climb back
        // off-screen finishes first.
        Vector3 endPos = new Vector3(0, GameExtensions.cameraWidth * 2 + GetComponent<Collider2D>().bounds.size.y, trans.position.z);

        while (moveTimer <= 2)
        {
            trans.position = Vector3.Lerp(startPos, endPos, moveTimer / 2f);
            moveTimer += Time.deltaTime;
            yield return null;
        }
    }

    // A rocket fire with higher firerate after boss hp level is under the half
    IEnumerator CR_AggressiveRocketFire(float fireRate = 3)
    {
        if (isHatchClosed)
            yield return StartCoroutine(CR_ToggleMouthHatch(1.25f));

        while (!isRetreating)
        {
            if (canAct)
            {
                // Nine shots sweep holes 0→4→0 two seconds apart, about 18 seconds, followed by 3
                // seconds split around the alarm.
                yield return StartCoroutine(CR_OpenFire(2, 0, 1, 2, 3, 4, 3, 2, 1, 0));
                yield return new WaitForSeconds(fireRate / 2);
                GameStaticExtensions.Play(alarmSound, true);
                yield return new WaitForSeconds(fireRate / 2);
            }
            else yield return null;
        }
    }

    // Open fire periodically while boss hp is above a half
    IEnumerator CR_DelayedRocketFire(float fireRate = 10)
    {
        while (HP > baseHP / 2f && !isRetreating)
        {
            if (canAct)
            {
                // OpenFireSeries is not awaited, so the 22-second wait (10·2+2) counts from the
                // start of the salvo.
                OpenFireSeries(rocketHoles.Length, 0.3f);
                yield return new WaitForSeconds(fireRate * 2 + 2);
            }
            else yield return null;
        }
    }

    #endregion

    #region GUI Action Functions

    public override void BossHit(float damage = 0.1f)
    {
        // The phrase is said after the base damage step, including on the hit that kills the boss.
        base.BossHit(damage);

        // Say a random phrase
        Say(hitPhrases[UnityEngine.Random.Range(0, hitPhrases.Length)], hitSound);
    }

    protected override void onPlayerHit(float damage, float playerHP)
    {
        Say(playerHitPhrases.GetRandomValue(), laughSounds.GetRandomValue());
    }

    #endregion

    /************** Death *****************/
    #region Boss Death Function

    protected override void BossDie()
    {
        // Frees player movement, drops the ready handler and re-enables asteroids after 3 seconds
        // before the base spawns the reward and destroys the boss.
        PlayerController.instance.canMove = true;
        Boss.OnBossReady -= Evildrone_OnBossReady;
        AsteroidSpawner.instance.EnableDelayed(3);
        base.BossDie();
    }

    #endregion
}
