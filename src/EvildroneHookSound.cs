/*
 * Plays a random clip from the Evildrone instance's hookSounds at the boss's position.
 */
using UnityEngine;

public class EvildroneHookSound : MonoBehaviour {
    public void PlayHookSound()
    {
        AudioSource.PlayClipAtPoint(Evildrone.instance.hookSounds[Random.Range(0, Evildrone.instance.hookSounds.Length)],
            Evildrone.instance.transform.position);
    }
}
