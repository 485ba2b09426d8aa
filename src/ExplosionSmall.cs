using UnityEngine;

public class ExplosionSmall : MonoBehaviour
{
    void Start()
    {
        // Pitch varies ±10% so repeated small blasts sound different.
        GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        GetComponent<AudioSource>().Play();
        Destroy(gameObject, GetComponent<AudioSource>().clip.length);
    }
}
