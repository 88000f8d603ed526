/*
 * Runs the persistent main menu: it switches between the player panel and the buttons panel, and
 * gives every child Button a click sound chosen by the button's tag. The first Start click instead
 * hides the player panel and starts MenuCamera's how-to camera move. _tutoCount also gates
 * MenuCamera.CanvasFade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public static MenuController Instance;
    [SerializeField] private GameObject _playerPanel;
    private List<GameObject> _panels;


    [SerializeField] private GameObject _buttons;
    [SerializeField] private GameObject _dragDummy;
    [SerializeField] private GameObject _dragSamu;
    public MenuCamera menucamera;
    public int _tutoCount;

    void Awake()
    {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(this);
        } else {
            Destroy(this.gameObject);
        }
    }
    void Start()
    {
        _panels = new List<GameObject>(){
            _playerPanel,
            _buttons
        };

        // Passing true includes inactive buttons, so buttons in hidden panels also get the sound.
        // Each lambda captures its own loop variable, so every click reports the tag of its own
        // button.
        Button[] allButtons = GetComponentsInChildren<Button>(true);
        foreach (var button in allButtons) {
            button.onClick.AddListener(() => {
                AudioManager.Instance.UISound(button.gameObject.tag, null);
            });
        }
    }
    public void ShowDragDummyButton(bool show)
    {
        _dragDummy.SetActive(show);
    }
    public void ShowDragSamuButton(bool show)
    {
        _dragSamu.SetActive(show);

    }

    public void OnStartClicked()
    {
        // Only the first click, with a count of 0, goes to the how-to camera. Every later click
        // shows the buttons panel, and the count keeps rising.
        if(_tutoCount == 0) {
            _playerPanel.SetActive(false);
            menucamera.CameraToHow();
        } else {
            ShowPanel(_buttons);
        }
        _tutoCount = _tutoCount + 1;
    }

    public void OnModifyClicked()
    {
        ShowPanel(_playerPanel);
    }

    /// <summary>
    /// Hides both registered panels, then shows the requested one. _panels is built in Start, so
    /// this must not be called before Start has run.
    /// </summary>
    public void ShowPanel(GameObject panel)
    {
        Debug.Log(panel.name + "asked for display");
        foreach (var pan in _panels) {
            pan.SetActive(false);
        }
        panel.SetActive(true);
    }

}
