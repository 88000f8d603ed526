/*
 * Checks each collider entering its 2D trigger for a `Dummy` or `Samurai` component; neither check
 * leads to any action.
 */
using UnityEngine;

public class RedZone : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        Dummy dummy = other.GetComponent<Dummy>();
        Samurai samurai = other.GetComponent<Samurai>();
        if (dummy != null)
        {
        }

        if (samurai != null)
        {
        }
    }
}
