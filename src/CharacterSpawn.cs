/*
 * Starts a UI-initiated drag of the current player's Dummy (0) or Samurai (1); other values do
 * nothing.
 */
using UnityEngine;

public class CharacterSpawn : MonoBehaviour
{
    public void SpawnFromUI(int num)
    {
        if (num == 0)
        {
            PlayersManager.Instance.CurrentPlayer.Dummy.OnMouseDown();
            PlayersManager.Instance.CurrentPlayer.Dummy.IsFromUI = true;
        }
        if (num == 1)
        {
            PlayersManager.Instance.CurrentPlayer.Samurai.OnMouseDown();
            PlayersManager.Instance.CurrentPlayer.Samurai.IsFromUI = true;
        }
    }
}
