/*
 * Fires a burst of missiles from the Palm position, each aimed at a different unlocked asteroid.
 * Fire stores the shot count, shows it on the Animator's activeShots and starts CR_Fire, which
 * waits part of the start clip, triggers the flame, then spawns one missile per fireRate interval.
 */
using UnityEngine;
using System.Collections;

public class MissileGunScript : MonoBehaviour
{
    private int shotsAmount;

    [Header("Missile types")]
    public GameObject missilePrefab;

    [Header("References")]
    [SerializeField] private GameObject Palm;
    [SerializeField] private Animator FlameAnimator;
    [SerializeField] private AnimationClip startAnimation;

    [Header("Settings")]
    [SerializeField] private float fireRate = 0.1f;

    public void Fire(int missileAmount = 1)
    {
        shotsAmount = missileAmount;
        GetComponent<Animator>().SetInteger("activeShots", shotsAmount);

        StartCoroutine(CR_Fire());
    }

    private IEnumerator CR_Fire()
    {
        // A 1.15 s start clip gives a 0.5 s wait.
        yield return new WaitForSeconds(startAnimation.length / 2.3f);
        FlameAnimator.SetTrigger("fire");

        for (int i = shotsAmount; i > 0; i--)
        {
            GameObject missile = Instantiate(missilePrefab, new Vector3(Palm.transform.position.x, Palm.transform.position.y + 0.5f, Palm.transform.position.z), Quaternion.identity);
            // Each missile flies at an asteroid that no other missile has locked yet.
            Asteroid target = System.Array.Find(FindObjectsOfType<Asteroid>(), a => !a.isLocked);
            // With no unlocked asteroid left, the missile is spawned without a target.
            if (target != null)
            {
                target.isLocked = true;
                missile.GetComponent<Rocket>().target = target.gameObject;
            }
            // Counts down with the loop so activeShots shows the shots left, e.g. 3 gives 2, 1, 0.
            shotsAmount = i - 1;
            GetComponent<Animator>().SetInteger("activeShots", shotsAmount);
            yield return new WaitForSeconds(fireRate);
        }
    }
}
