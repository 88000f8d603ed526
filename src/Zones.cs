using UnityEngine;

/// <summary>
/// A zone around a vehicle; a character that enters it is told which kind it is.
/// </summary>
public class Zones : MonoBehaviour
{
    public enum ZoneType
    {
        DeadAngle,
        Visible,
        Danger
    }

    [SerializeField] private ZoneType _type;

    private void OnTriggerEnter(Collider other)
    {
        Character character = other.GetComponent<Character>();
        if (character != null)
        {
            character.Inside(_type);
        }
    }
}
