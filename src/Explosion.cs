/*
 * Plays explosionSound on the attached AudioSource and destroys the object when the clip ends.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public AudioClip explosionSound;

    void Start()
    {
        GetComponent<AudioSource>().clip = explosionSound;
        GetComponent<AudioSource>().Play();
        Destroy(gameObject, explosionSound.length);
    }
}
