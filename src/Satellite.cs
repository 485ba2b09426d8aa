/*
 * A background satellite that reports its sprite name on spawn, then spins and crosses the screen
 * on unscaled time, so timeScale changes do not affect its motion. It is destroyed after 8 seconds
 * of game time.
 */
using UnityEngine;

public class Satellite : MonoBehaviour
{
    public delegate void SputnikEventsHandler(string type);

    public static event SputnikEventsHandler OnSputnikSpawn;

    private Transform trans;
    public AudioClip objectSound;
    private int[] rndArray = {-1, 1};
    private float[] scrBorders;
    private Vector2 startPos;
    private Vector2 endPos;
    private float objectSpeed;
    private float objectRotationSpeed;
    private bool wasPlaying;
    private float startTime;
    public bool isAbsorbing;

    void Awake()
    {
        trans = transform;
    }

    void Start()
    {
        if (OnSputnikSpawn != null)
            OnSputnikSpawn(GetComponent<SpriteRenderer>().sprite.name);

        startTime = Time.unscaledTime;
        scrBorders = new[] {-GameExtensions.cameraWidth * 2f, GameExtensions.cameraWidth * 2f};
        objectSpeed = UnityEngine.Random.Range(0.12f, 0.2f);
        // Spin is objectSpeed × 50–99 degrees per second in a random direction, e.g. 0.15 × 80 =
        // 12.
        objectRotationSpeed = objectSpeed * UnityEngine.Random.Range(50, 100) * rndArray[UnityEngine.Random.Range(0, 2)];
        // It starts at either edge, twice the camera width out, at a height from 0 up to that
        // distance; the end mirrors x and lies 5% of the start height below zero.
        startPos = new Vector2(scrBorders[UnityEngine.Random.Range(0, 2)], UnityEngine.Random.Range(0f, scrBorders[1]));
        transform.position = startPos;
        endPos = new Vector3(-startPos.x, -startPos.y * 0.05f, trans.position.z);
        wasPlaying = false;
        Destroy(gameObject, 8.0f);
    }

    void Update()
    {
        trans.Rotate(0, 0, Time.unscaledDeltaTime * objectRotationSpeed);
        if (!isAbsorbing)
        {
            // objectSpeed is the fraction of the path covered per second, so 0.2 crosses in 5
            // seconds; isAbsorbing stops this movement but not the spin.
            trans.position = Vector3.Lerp(startPos, endPos, (Time.unscaledTime - startTime) * objectSpeed);

            // The int cast truncates toward zero, so the sound plays once as x passes within 1
            // unit of 0.
            if ((int) trans.position.x == 0 && objectSound != null && !wasPlaying)
            {
                AudioSource.PlayClipAtPoint(objectSound, trans.position);
                wasPlaying = true;
            }
        }
    }
}
