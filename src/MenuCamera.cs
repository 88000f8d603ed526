/*
 * Drives the menu's camera moves, fades and tutorial by flipping boolean flags on an
 * AnimatorManager, and shows or hides menu UI objects by toggling their active state. Only one
 * instance is kept, and it persists across scene loads. MenuController calls CameraToHow on the
 * first Start click, and CanvasFade reads that controller's _tutoCount. SwitchCamera passes
 * rendering between this object's Camera and another camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCamera : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake that runs; any later copy destroys its own GameObject.
    /// </summary>
    public static MenuCamera Instance { get; private set; }

    public GameObject TutoRoom;
    public GameObject SceneSelection;
    public GameObject ViewsSelection;
    public GameObject InteriorBtn;
    public GameObject PlayBtn;
    public GameObject Credits;

    public AnimatorManager anim_manager;
    public MenuController menucontroller;

    #region UNITY_METHODS
    #region PUBLIC
    /// <summary>
    /// DontDestroyOnLoad keeps the first instance alive across scene loads, so a duplicate brought
    /// in by reloading this scene removes itself.
    /// </summary>
    private void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(this);
        } else {
            Destroy(this.gameObject);
        }
    }

    private void Start() {

    }

    private void FadeToBlack() {
        // Each flag method here flips one AnimatorManager flag; what reacts to the flag is handled
        // by AnimatorManager.
        if (this.anim_manager.FadetoBlack) {
            this.anim_manager.FadetoBlack = false;
        } else if (!this.anim_manager.FadetoBlack) {
            this.anim_manager.FadetoBlack = true;
        }
    }

    public void Tutorial() {
        // TutoStart and TutoOver are always set opposite to each other, and TutoRoom is active
        // exactly while TutoStart is true.
        if (this.anim_manager.TutoStart) {
            this.anim_manager.TutoStart = false;
            this.anim_manager.TutoOver = true;
            this.TutoRoom.SetActive(false);
        } else if (!this.anim_manager.TutoStart) {
            this.anim_manager.TutoStart = true;
            this.anim_manager.TutoOver = false;
            this.TutoRoom.SetActive(true);
        }
    }

    private void Speed() {
        if (this.anim_manager.Speeding) {
            this.anim_manager.Speeding = false;

        } else if(!this.anim_manager.Speeding) {
            this.anim_manager.Speeding = true;
            // The wind sound plays only when speeding is switched on, not when it is switched off.
            AudioManager.Instance.WindSpeed();
        }
    }

    public void CanvasFade() {
        // OnStartClicked raises _tutoCount from 0 to 1 on the first click. While the count is
        // exactly 1, which is after that click and before the next, this call is ignored and the
        // canvas stays as it is.
        if(this.menucontroller._tutoCount == 1) { return; }
        if (this.anim_manager.CanvasFadeOut) {
            this.anim_manager.CanvasFadeOut = false;
        } else if (!this.anim_manager.CanvasFadeOut) {
            this.anim_manager.CanvasFadeOut = true;
        }
    }

    public void PlayChoices() {
        if (this.PlayBtn.activeSelf) {
            this.PlayBtn.SetActive(false);
        } else if (!this.PlayBtn.activeSelf) {
            this.PlayBtn.SetActive(true);
        }
    }

    public void CreditsPlay() {
        if (this.Credits.activeSelf) {
            this.Credits.SetActive(false);
        } else if (!this.Credits.activeSelf) {
            this.Credits.SetActive(true);
        }
    }

    #endregion
    #endregion
    #region PUBLIC_METHODS
    public void Scenes() {
        if (this.SceneSelection.activeSelf) {
            this.SceneSelection.SetActive(false);
        } else if (!this.SceneSelection.activeSelf) {
            this.SceneSelection.SetActive(true);
        }
    }

    public void Views() {
        if (this.ViewsSelection.activeSelf) {
            this.ViewsSelection.SetActive(false);
        } else if (!this.ViewsSelection.activeSelf) {
            this.ViewsSelection.SetActive(true);
        }
    }

    public void CameraToPlay() {
        if (this.anim_manager.CamToPlay == true) {
            this.anim_manager.CamToPlay = false;

        } else if (this.anim_manager.CamToPlay == false) {
            this.anim_manager.CamToPlay = true;
        }
    }

    /// <summary>
    /// Sets the flag instead of toggling it, and keeps the scene selection's visibility matched to
    /// the camera state.
    /// </summary>
    public void CameraToPlay(bool b) {
        this.anim_manager.CamToPlay = b;
        this.SceneSelection.SetActive(b);
    }

    public void CameraToHow() {
        if (this.anim_manager.CamToHow) {
            this.anim_manager.CamToHow = false;
        } else if (!this.anim_manager.CamToHow) {
            this.anim_manager.CamToHow = true;
        }
    }

    public void CameraToInterior() {
        if (this.anim_manager.CamToInterior) {
            this.anim_manager.CamToInterior = false;
        } else if (!this.anim_manager.CamToInterior) {
            this.anim_manager.CamToInterior = true;
        }
    }
    public void SwitchCamera(Camera cam) {
        // A null camera means a return to this menu camera. The current main camera is untagged
        // and deactivated, so a later Camera.main lookup no longer returns it.
        if (cam == null) {
            Camera cur = Camera.main;
            cur.tag = "Untagged";
            cur.gameObject.SetActive(false);

            this.GetComponent<Camera>().enabled = true;

        } else {
            // The full viewport (0,0,1,1) makes the camera fill the screen. The MainCamera tag
            // makes it Camera.main, which a later SwitchCamera(null) deactivates.
            cam.rect = new Rect(0, 0, 1f, 1f);
            cam.tag = "MainCamera";
            cam.gameObject.SetActive(true);

            this.GetComponent<Camera>().enabled = false;
        }
    }
    #endregion
}
