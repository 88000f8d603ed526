/*
 * Handles one player's name row. Finishing an edit sends the row to PlayersManager.SetPlayerName,
 * and the delete button sends it to DeletePlayer. Both actions play the "Normal" UI sound. The
 * first InputField and the first Button found under the object are the ones used.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NameInput : MonoBehaviour
{
    private InputField _input;
    public InputField Input { get { return _input; } }
    [SerializeField] private Text _txtIndex;
    public int Index;
    private Button _deleteButton;
    void Awake() {

        _input = GetComponentInChildren<InputField>();
        _input.onEndEdit.AddListener((string a) => {
            PlayersManager.Instance.SetPlayerName(this);
            AudioManager.Instance.UISound("Normal", null);
        });

        _deleteButton = GetComponentInChildren<Button>();
        _deleteButton.onClick.AddListener(() => {
            PlayersManager.Instance.DeletePlayer(this);
            AudioManager.Instance.UISound("Normal", null);
        });
    }

    /// <summary>
    /// Removes only the edit listeners; the delete button's listener is left as it is.
    /// </summary>
    private void OnDestroy() {
        _input.onEndEdit.RemoveAllListeners();
    }

    internal void SetIndex(int index) {
        Index = index;
        // For example, index 3 displays "# 3".
        _txtIndex.text = "# " + index.ToString();
    }
}
