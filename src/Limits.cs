/*
 * Trigger volume that marks a Character as inside or outside the play limits. On exit it logs when
 * the current player's position check fails and neither of the player's characters is on its
 * spawn.
 */
using UnityEngine;

public class Limits : MonoBehaviour
{
    Character _character;
    GameObject _warning;
    // Start is called before the first frame update
    void Start()
    {
        _warning = GameManager.Instance.Warning;
    }

    void OnTriggerEnter(Collider other)
    {
        // Colliders without a Character component are ignored.
        _character = other.GetComponent<Character>();

        if (!_character)
        {
            return;
        }
        _character.IsInsideLimits = true;


    }


    void OnTriggerExit(Collider other)
    {
        _character = other.GetComponent<Character>();

        if (!_character)
        {
            return;
        }

        _character.IsInsideLimits = false;

        // The message appears only when all three checks fail.
        if (!PlayersManager.Instance.CurrentPlayer.CheckPosition() && !PlayersManager.Instance.CurrentPlayer.Dummy.CharOnSpawn() && !PlayersManager.Instance.CurrentPlayer.Samurai.CharOnSpawn())
            Debug.Log("char outside limits");
    }
}
