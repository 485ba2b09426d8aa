using UnityEngine;
using System.Collections;

/// <summary>
/// A speech bubble that follows an enemy and flips toward it, then fades out and destroys itself.
/// </summary>
public class UIPhraseCloud : MonoBehaviour
{
    public enum CloudDirection { bottomRight, bottomLeft, topRight, topLeft}

    public Transform target;
    public Vector3 offset = Vector3.zero;
    public string phrase;
    public float phraseDelay;
    public float phraseDuration = 1.5f;

    public string text { get { return textMesh.text; } private set { textMesh.text = value; } }

    CloudDirection _direcion;
    public CloudDirection direction
    {
        get { return _direcion; }
        set
        {
            // Flipping is done by mirroring the scale; endScale keeps the sign for each corner.
            if (value == CloudDirection.bottomLeft)
            {
                endScale.x = -1;
                endScale.y = 1;
            }
            if (value == CloudDirection.topRight)
            {
                endScale.x = 1;
                endScale.y = -1;
            }
            if (value == CloudDirection.topLeft)
            {
                endScale.x = -1;
                endScale.y = -1;
            }
            if (value == CloudDirection.bottomRight)
            {
                endScale.x = 1;
                endScale.y = 1;
            }
            // The animator trigger has to be named after each enum value.
            GetComponent<Animator>().SetTrigger(value.ToString());
            _direcion = value;
        }
    }

    Vector3 endScale = Vector3.one;
    TextMesh textMesh;

    void Awake()
    {
        // Scale starts at zero so the bubble stays hidden until the animator scales it up.
        transform.localScale = Vector2.zero; //sets invisible first
        textMesh = GetComponentInChildren<TextMesh>();
    }

    void Start()
    {
        // Only the newest bubble survives; every other one is destroyed.
        if (FindObjectsOfType<UIPhraseCloud>().Length > 1) //checks if there are several PhraseClouds on the screen
        {
            foreach (var phraseCloud in FindObjectsOfType<UIPhraseCloud>())
            {
                if (phraseCloud.GetInstanceID() != GetInstanceID())
                    Destroy(phraseCloud.gameObject);
            }
        }

        text = phrase; //sets PhraseText component a corresponding value

        StartCoroutine(CR_FadeOut(phraseDuration)); //starts fading out
    }

    void Update()
    {
        FollowTarget(); //the PhraseCloud should be always attached to enemy and shown relative to a stream's aspect ratios
    }

    void FollowTarget()
    {
        if (target) //checks if the value is set
        {
            // Targets right of half the visible half-width get the bubble on their left. With
            // aspect 1.5 and size 10, that threshold is x = 7.5.
            if (target.position.x > Camera.main.aspect * Camera.main.orthographicSize / 2) //if a target is at right side of a screen
            {
                offset.x = -1.5f;
            }
            else //if a target is at left side
            {
                offset.x = 1.5f;
            }
            // The top threshold is aspect × size, which is 15 in the example above.
            if (target.position.y > Camera.main.aspect * Camera.main.orthographicSize) //if a target is at top side of a screen
            {
                offset.y = -3;
            }
            else //if a target is at bottom side of a screen
            {
                offset.y = 1.5f;
            }

            transform.position = new Vector3(target.position.x + offset.x, //attaches a target to a phrase cloud position
                                             target.position.y + offset.y,
                                             transform.position.z);


            //sets a flipping of a phrase cloud due to a target position
            if (target.position.x > transform.position.x)
            {
                if (target.position.y > transform.position.y)
                {
                    direction = CloudDirection.topRight;
                }
                else
                {
                    direction = CloudDirection.bottomRight;
                }
            }
            else
            {
                if (target.position.y > transform.position.y)
                {
                    direction = CloudDirection.topLeft;
                }
                else
                {
                    direction = CloudDirection.bottomLeft;
                }
            }
        }
        else //if a target isn't set - destroy itself
        {
            Debug.LogWarning("PhraseCloud target: null");
            // If the target is destroyed, the bubble is removed with it.
            Destroy(gameObject);
        }
    }

    IEnumerator CR_FadeOut(float delay, float fadeDuration = 1)
    {
        // The bubble stays for phraseDuration plus phraseDelay, then fades out at one alpha unit
        // per second. fadeDuration is not used.
        yield return new WaitForSeconds(delay + phraseDelay);
        Color cBody = GetComponent<SpriteRenderer>().color;
        Color cText = GetComponentInChildren<TextMesh>().color;
        while (cBody.a > 0)
        {
            cBody.a -= Time.deltaTime;
            cText.a -= Time.deltaTime;
            GetComponent<SpriteRenderer>().color = cBody;
            GetComponentInChildren<TextMesh>().color = cText;
            yield return null;
        }
        Destroy(gameObject);
    }
}
