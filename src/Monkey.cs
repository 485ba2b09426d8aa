/*
 * Runs a boss-fight sequence: a jetpack figure waits, flies to the boss's MonkeyAnchor and clings
 * to it. It then plays a suicide animation, hits the boss for 90% of its current HP and spawns a
 * large explosion. Start clears the boss's canAct, and only the end of CR_Suicide sets it again.
 * CalcYVelocity measures vertical speed, which CR_EnginesWorkflow turns into flame power while
 * CR_Fly keeps isMoving set.
 */
using System.Collections;
using UnityEngine;

public class Monkey : MonoBehaviour
{
    [SerializeField]
    private AnimationClip suicideAnimation; 
    private Boss boss;
    public AudioClip monkeySound;

    [Header("Jetpack settings")]
    public AudioClip jepackSound;
    public ParticleSystem jetLeft;
    public ParticleSystem jetRight;
    private float _jetsPower;
    /// <summary>
    /// Sets both jets at once: flame size is power minus 0.1, floored at 0, and start speed
    /// (through the Lifetime properties) is the power itself, so 0.5 gives 0.4 and 0.5.
    /// </summary>
    private float jetsPower
    {
        get { return _jetsPower; }
        set
        {
            _jetsPower = value; 

            if (value - 0.1f >= 0f)
            {
                leftFlameSize = value - 0.1f;
                rightFlameSize = value - 0.1f;
            }
            else
            {
                leftFlameSize = 0f;
                rightFlameSize = 0f;
            }
            leftFlameLifetime = value;
            rightFlameLifetime = value;
        }
    }
    private float leftFlameSize
    {
        get { return jetLeft.startSize; }
        set { jetLeft.startSize = value; }
    }
    private float leftFlameLifetime
    {
        get { return jetLeft.startSpeed; }
        set { jetLeft.startSpeed = value; }
    }
    private float rightFlameSize
    {
        get { return jetRight.startSize; }
        set { jetRight.startSize = value; }
    }
    private float rightFlameLifetime
    {
        get { return jetRight.startSpeed; }
        set { jetRight.startSpeed = value; }
    }

    private Animator animator;
    private Transform trans;
    private AudioSource monkeyVoice, monkeyJetpack;
    public float speed = 1.0f;

    void Awake()
    {
        trans = transform;
        boss = FindObjectOfType<Boss>();
        StartCoroutine(CalcYVelocity());

        jetsPower = 0;
        animator = transform.GetChild(0).GetComponent<Animator>();

        monkeyJetpack = gameObject.GetComponent<AudioSource>();
        // The existing AudioSource plays the jetpack, and a second source is added so the voice
        // can play alongside it.
        monkeyVoice = gameObject.AddComponent<AudioSource>();
        monkeyVoice.clip = monkeySound;
    }

    void Start()
    {
        monkeyJetpack.PlayDelayed(2.5f);
        FindObjectOfType<Boss>().canAct = false;
        StartCoroutine(CR_EnginesWorkflow());
        StartCoroutine(CR_Fly());
    }

    /// <summary>
    /// The anchor is read every frame, so the figure chases a moving boss. Timer grows by
    /// deltaTime/8 plus speed×0.01 per frame, which makes the flight depend on frame rate: at speed
    /// 1 and 60 fps that is about 0.0121 per frame, 166 frames or 2.8 seconds.
    /// </summary>
    IEnumerator CR_Fly(float startDelay = 2.25f, float flightTime = 2.0f)
    {
        var timer = 0f;
        var startPos = trans.position;
        yield return new WaitForSeconds(startDelay);

        isMoving = true;
        while (timer < flightTime && boss != null)
        {
            var t = timer / flightTime;
            var target = boss.MonkeyAnchor.transform;
            if (timer >= flightTime / 4f) 
                trans.rotation = Quaternion.Lerp(trans.rotation, target.rotation, Time.deltaTime);
            trans.position = Vector3.Lerp(startPos, new Vector3(target.position.x, target.position.y, trans.position.z), t);
            timer += Time.deltaTime / 8 + speed * 0.01f;
            yield return null;

            // On the final step the jets begin to die down and the voice plays once.
            if (timer >= flightTime)
            {
                isMoving = false;
                if (!monkeyVoice.isPlaying)
                    monkeyVoice.Play();
            }
        }
        // Without the boss or its anchor there is nothing to hold on to.
        if (!boss || !boss.MonkeyAnchor)
        {
            Destroy(gameObject);
            yield break;
        }
        // Snaps onto the anchor, because the last lerp step stops short of t = 1.
        trans.position = boss.MonkeyAnchor.position;
        
        StartCoroutine(CR_HoldBoss());
        StartCoroutine(CR_Suicide());
    }

    IEnumerator CR_EnginesWorkflow()
    {
        while (true)
        {
            if (isMoving)
            {
                // Power follows vertical speed, capped at 0.5; after the flight it decays at 2 per
                // second, from 0.5 to 0 in a quarter second.
                jetsPower = Mathf.Clamp(YVelocity, 0f, 0.5f);
            }
            else
            {
                while (jetsPower > 0f)
                {
                    jetsPower -= Time.deltaTime * 2f;
                    yield return null;
                }
            }
            yield return null;
        }
    }

    private bool isMoving = false;
    private float YVelocity = 0f;
    /// <summary>
    /// Divides the displacement between end-of-frame samples by deltaTime; the absolute value
    /// treats rising and falling alike.
    /// </summary>
    IEnumerator CalcYVelocity()
    {
        while (true)
        {
            Vector3 prevPos = transform.position;
            yield return new WaitForEndOfFrame();
            Vector3 currVel = (prevPos - transform.position) / Time.deltaTime;
            YVelocity = Mathf.Abs(currVel.y);
        }
    }

    /// <summary>
    /// Copies the anchor's rotation and its position, keeping its own z, every frame until the boss
    /// is gone.
    /// </summary>
    IEnumerator CR_HoldBoss()
    {
        while (boss != null)
        {
            var target = boss.MonkeyAnchor;
            trans.position = new Vector3(target.position.x, target.position.y, trans.position.z);
            trans.rotation = Quaternion.Euler(new Vector3(target.rotation.eulerAngles.x, target.rotation.eulerAngles.y, target.rotation.eulerAngles.z));
            yield return null;
        }
        Destroy(gameObject);
    }

    IEnumerator CR_Suicide()
    {
        yield return new WaitForSeconds(0.5f);
        animator.SetTrigger("suicide");
        yield return new WaitForSeconds(suicideAnimation.length);
        // Passes 90% of the boss's current HP to BossHit, e.g. 900 for 1000.
        FindObjectOfType<Boss>().BossHit(FindObjectOfType<Boss>().GetHP() / 100f * 90f);
        GameStaticExtensions.Spawn(GameMechanics.instance.explosion_large, trans.position, Quaternion.identity);
        FindObjectOfType<Boss>().canAct = true;
        // Destroying the object also ends CR_HoldBoss.
        Destroy(gameObject);
    }
}
