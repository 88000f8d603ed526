using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour
{
    [SerializeField] private Image _badSamurai;
    [SerializeField] private Image _badDummy;
    [SerializeField] private GameObject _scoreHolder;

    public Text NameText;
    public Student Student;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowScore(bool showScore)
    {
        _scoreHolder.SetActive(showScore);
        if (showScore)
        {
            // A score of zero or less marks that character with the bad icon.
            _badDummy.gameObject.SetActive(Student.Dummy.Score() <= 0);
            _badSamurai.gameObject.SetActive(Student.Samurai.Score() <= 0);
        }
    }
}
