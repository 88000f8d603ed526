/*
 * Drives the name-entry panel. On start it registers itself as the manager's `PlayersPanel` and
 * has the manager build the rows. Each frame it shows `MenuSelection` only while `Names` has more
 * than one child. It also shows a timed duplicate-name warning and scrolls the list on request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayersPanelFeeder : MonoBehaviour
{
    [SerializeField] private Text _warningNameInDoubleTxt;
    [SerializeField] private GameObject _warningNameInDouble;
    public GameObject Names;
    public GameObject MenuSelection;
    public float TimeToDisplay;
    [SerializeField] private ScrollRect _sc;

    // Start is called before the first frame update
    private void Start()
    {
        PlayersManager.Instance.PlayersPanel = gameObject;
        PlayersManager.Instance.FeedPlayerPanel();
    }

    // Update is called once per frame
    private void Update()
    {
        MenuSelection.SetActive(Names.transform.childCount > 1);
    }

    /// <summary>
    /// C# overload resolution prefers the overload that needs no default argument. So the
    /// one-argument call in `NameAvailable` runs the `TimeToDisplay` version below, not this one.
    /// </summary>
    public IEnumerator DisplayWarningNameInDouble(string name, float time = 4)
    {
        if (_warningNameInDouble != null)
        {
            _warningNameInDouble.SetActive(true);
            _warningNameInDoubleTxt.text = "Le nom " + name + " est déjà pris. Veuillez en choisir un autre";

            Debug.Log("je suis là");
            yield return new WaitForSeconds(time);
            _warningNameInDouble.gameObject.SetActive(false);
        }
    }

    public IEnumerator DisplayWarningNameInDouble(string name)
    {
        if (_warningNameInDouble != null)
        {
            _warningNameInDouble.gameObject.SetActive(true);
            _warningNameInDoubleTxt.text = "Le nom " + name + " est déjà pris. Veuillez en choisir un autre";
            yield return new WaitForSeconds(TimeToDisplay);
            _warningNameInDouble.SetActive(false);
        }
    }

    public void HideWarning()
    {
        _warningNameInDouble.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the layout first so a just-added row counts in the content size before the scroll
    /// position is applied.
    /// </summary>
    public void MoveScrollRect(float f)
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(Names.GetComponent<RectTransform>());
        _sc.verticalNormalizedPosition = f;
    }
}
