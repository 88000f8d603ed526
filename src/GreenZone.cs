using UnityEngine;

/// <summary>
/// Reacts only to 2D trigger colliders that carry a Samurai or Dummy component.
/// </summary>
public class GreenZone : MonoBehaviour
{
    // Lorsqu'un objet entre dans la zone verte
    void OnTriggerEnter2D(Collider2D other)
    {
        // Vérifier si l'objet est un personnage
        Samurai samurai = other.GetComponent<Samurai>();
        Dummy dummy = other.GetComponent<Dummy>();

        if (samurai != null)
        {
        }

        if (dummy != null)
        {
        }


    }

}
