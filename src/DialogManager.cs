/*
 * Runs a click-through tutorial dialog. On enable it resets to the first line, and after three
 * seconds a coroutine allows clicks and shows the skip button. Each click advances CurrentLine;
 * Update shows that line, toggles two visuals on particular lines, and once past the last line
 * calls OnSkipClicked to flag the tutorial as over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
    public GameObject FirstVisual;
    public GameObject SecondVisual;
    public Text DText;
    /// <summary>
    /// Stays false until ActivateBubble finishes, so clicks in the first three seconds don't
    /// advance the text.
    /// </summary>
    private bool DActive;
    public AnimatorManager anim_manager;
    public MenuController menucontroller;
    public Button SkipButton;
    public string[] DialogLines;
    public int CurrentLine;

    private void OnEnable()
    {
        DActive = false;
        anim_manager.TutoOver = false; //added : le prendre en compte je l ai ajouté pour que ma boucle ne se déclenche pas entre le moment ou le tuto est lancé et le clic de l utilisateur
        CurrentLine = 0;
        StartCoroutine(ActivateBubble());
        menucontroller._tutoCount++;
    }

    private void OnDisable()
    {
        anim_manager.TutoOver = false;
    }
    // Update is called once per frame
    void Update()
    {
        
        // Once every line has been read this branch runs each frame, setting the finished flags
        // again.
        if(CurrentLine >= DialogLines.Length)
        {
            OnSkipClicked();
        }
        else
        {
            DText.text = DialogLines[CurrentLine];
        }

        if (Input.GetMouseButtonDown(0) && DActive)  
        {
            CurrentLine++;
        }

        // Checked after the increment above, so it tests the line just advanced to.
        if (Input.GetMouseButtonDown(0) && DActive && CurrentLine < 14)
        {
            AudioManager.Instance.MasterSounds();
        }

        VisualManager();
    }

    public void OnSkipClicked()
    {
        anim_manager.DActive = false;
        anim_manager.TutoOver = true;
        SkipButton.gameObject.SetActive( false);
    }

    void VisualManager()
    {
        if (CurrentLine == 6)
        {
            FirstVisual.SetActive(true);
        }
        else
        {
            FirstVisual.SetActive(false);
        }

        if (CurrentLine == 9)
        {
            SecondVisual.SetActive(true);
        }
        else { SecondVisual.SetActive(false); }
    }

    IEnumerator ActivateBubble()
    {
        yield return new WaitForSeconds(3);
        AudioManager.Instance.MasterSounds();
        DActive = true;
        SkipButton.gameObject.SetActive(true);
    }
}
