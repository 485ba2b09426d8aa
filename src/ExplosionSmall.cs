using UnityEngine;

public class ExplosionSmall : MonoBehaviour
{
    void Start()
    {
        // Pitch varies ±10% so repeated small blasts sound different.
        GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        GetComponent<AudioSource>().Play();
        // A lower pitch plays the clip for longer, so the object waits for the slowed clip.
        Destroy(gameObject, GetComponent<AudioSource>().clip.length / GetComponent<AudioSource>().pitch);
    }
}
