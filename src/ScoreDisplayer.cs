/*
 * Fills a holder with one `ScoreDisplay` per current player, scores hidden, and shows the intro
 * message with the start button. `ShowScores` hides the button and switches the message. It then
 * reveals every display's marks. `OnStartClicked` hides the button and starts the game through
 * `GameManager`.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplayer : MonoBehaviour
{

    [SerializeField] private GameObject _scoreDisplayHolder;
    [SerializeField] private ScoreDisplay prefab;
    [SerializeField] private GameObject _startButton;

    [SerializeField] private Text _msg;
    [SerializeField] private string _msgIntroText;
    [SerializeField] private string _msgScoreText;
    // Start is called before the first frame update
    void Start()
    {

    }
    private void Update()
    {

    }

    public void Create()
    {
        // Removes the previous round's displays before new ones are added.
        Flush();
        _startButton.SetActive(true);
        foreach (Student student in PlayersManager.Instance.CurrentPlayers)
        {
            ScoreDisplay scr = Instantiate(prefab, _scoreDisplayHolder.transform);
            scr.NameText.text = student.Name;
            scr.Student = student;
            // Marks stay hidden until `ShowScores` is called.
            scr.ShowScore(false);
        }
        _msg.text = _msgIntroText;
    }

    public void ShowScores(bool showScore)
    {
        _startButton.SetActive(false);
        _msg.text = _msgScoreText;
        ScoreDisplay[] disps = _scoreDisplayHolder.GetComponentsInChildren<ScoreDisplay>();

        foreach (ScoreDisplay scoreDisplay in disps)
        {
            scoreDisplay.ShowScore(showScore);
        }
    }

    /// <summary>
    /// Only children carrying a `ScoreDisplay` are removed. `Destroy` takes effect at the end of
    /// the frame, so `childCount` and the indices do not shift while looping.
    /// </summary>
    public void Flush()
    {
        for (int i = 0; i < _scoreDisplayHolder.transform.childCount; i++)
        {
            Transform child = _scoreDisplayHolder.transform.GetChild(i);
            if (child.GetComponent<ScoreDisplay>() != null)
                Destroy(child.gameObject);
        }
    }

    public void OnStartClicked()
    {
        _startButton.SetActive(false);
        GameManager.Instance.StartGame();
    }
}
