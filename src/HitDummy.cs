/*
 * Plays the dummy's Hit animation state when OnHit is called.
 */
using UnityEngine;

public class HitDummy : MonoBehaviour
{
    [Tooltip("Particles played where the dummy is hit")]
    public GameObject hay;

    public void OnHit()
    {
        GetComponent<Animator>().Play("Hit");
    }
}
