/*
 * Plays the end-of-game sequence as a coroutine: each player's dummy and samurai are shown alone
 * in turn and their Animation coroutines awaited, then all characters reappear, the score is
 * computed, Roxanne plays an outcome animation, and the return button appears two seconds later.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EndGame : MonoBehaviour
{
    private TurnDisplayManager _tdm;
    public Roxanne Rox;
    public Button ReturnMenuButton;

    // Start is called before the first frame update
    void Start()
    {
        _tdm = GameManager.Instance.TurnDisplayManager;
    }

    public IEnumerator StartConclusion()
    {
        bool success = true;
        PlayersManager.Instance.ShowAllStudentsChar(false);

        foreach (Student player in PlayersManager.Instance.CurrentPlayers)
        {
            _tdm.SetBoxText(player.Name);
            player.Dummy.gameObject.SetActive(true);
            player.Samurai.gameObject.SetActive(true);

            // Each is awaited, so the dummy's animation finishes before the samurai's starts.
            yield return StartCoroutine(player.Dummy.Animation());
            yield return StartCoroutine(player.Samurai.Animation());

            yield return new WaitForSeconds(3); //ceci est le temps d'affichage de l'animation de chaque dummy et samurai
            player.Dummy.gameObject.SetActive(false);
            player.Samurai.gameObject.SetActive(false);
            yield return new WaitForSeconds(1);
        }
        _tdm.SetBoxText("Tous les joueurs");
        PlayersManager.Instance.ShowAllStudentsChar(true);
        StartCoroutine(GameManager.Instance.CalculateAndShowScore());
        // Failure if any player's samurai ended in a danger zone. Example: three players with one
        // samurai in danger gives false.
        success = !(PlayersManager.Instance.CurrentPlayers.Any(x => x.Samurai.IsInsideDangerZone));

        Rox.gameObject.SetActive(true);
        // Rox gets the police arrival's first two children as its two points before its animation
        // starts.
        Rox.X1 = GameManager.Instance.PoliceArrival.transform.GetChild(1);
        Rox.X0 = GameManager.Instance.PoliceArrival.transform.GetChild(0);
        StartCoroutine(Rox.Animation(success));

        yield return new WaitForSeconds(2);
        ReturnMenuButton.gameObject.SetActive(true);
    }
}
