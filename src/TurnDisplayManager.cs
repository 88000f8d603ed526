using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows whose turn it is on the turn line and what to do in the box.
/// </summary>
public class TurnDisplayManager : MonoBehaviour
{
    [SerializeField] private Text _turnText;
    [SerializeField] private Text _boxText;

    public void SetBoxText(string text)
    {
        _boxText.text = text;
    }

    public void WaitForNextTurn()
    {
        _turnText.gameObject.SetActive(true);
        _turnText.text = "Au tour de " + PlayersManager.Instance.CurrentPlayer.Name;
        SetBoxText("Lancez le chrono quand vous êtes prêt");
    }

    public void PlayerTurn()
    {
        _turnText.text = PlayersManager.Instance.CurrentPlayer.Name + " joue";
        SetBoxText("Placez le mannequin et le samouraï");
    }

    public void OnTimerEllapseSpecialDisplay()
    {
        SetBoxText("Temps écoulé !");
    }

    /// <summary>
    /// Hides the turn line only: the box still shows the end of the game.
    /// </summary>
    public void TurnOff()
    {
        _turnText.gameObject.SetActive(false);
    }
}
