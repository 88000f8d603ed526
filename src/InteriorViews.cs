/*
 * Switches among car, truck and motorbike interior cameras from UI buttons, and shows or hides the
 * mirror, return, center and vehicle buttons. OnClick sets the direction flags, and Update pushes
 * them each frame into the active camera's Animator along with that camera's viewport.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteriorViews : MonoBehaviour
{
    public Camera CarCam;
    public Camera TruckCam;
    public Camera MotoCam;
    /// <summary>
    /// The camera that Update drives; OnEnable and the vehicle buttons point it at one of the three
    /// cameras.
    /// </summary>
    [SerializeField]private Camera _camera;

    /// <summary>
    /// float1 to float6 feed the viewport rectangle built in Update.
    /// </summary>
    public float float1;
    public float float2;
    public float float3;
    public float float4;
    public float float5;
    public float float6;

    /// <summary>
    /// Clearing its CamToInterior flag is how BackMenu signals leaving the interior view.
    /// </summary>
    public AnimatorManager anim_manager;

    public GameObject Views;
    public GameObject MirrorsBtn;
    public GameObject ReturnBtn;
    public GameObject CenterBtn;
    public GameObject VehiculesBtn;
    /// <summary>
    /// Read each frame as the ToLeft, ToCenter and ToRight Animator bools.
    /// </summary>
    public bool ToLeft = false;
    public bool ToCenter = false;
    public bool ToRight = false;

    /// <summary>
    /// Every enable returns to the car view, the only view that shows the center button, looking
    /// ahead with the mirrors' buttons shown.
    /// </summary>
    private void OnEnable()
    {
        ToLeft = false;
        ToCenter = false;
        ToRight = false;
        MirrorsBtn.SetActive(true);
        _camera = CarCam;
        CarCam.gameObject.SetActive(true);
        TruckCam.gameObject.SetActive(false);
        MotoCam.gameObject.SetActive(false);
        ReturnBtn.SetActive(false);
        CenterBtn.SetActive(true);
        VehiculesBtn.SetActive(true);
    }

    /// <summary>
    /// Actions are chosen by the button GameObject's name, so renaming a button in the scene
    /// silently disables its action. The direction flags are set independently, and Return or a
    /// new enable clears them.
    /// </summary>
    public void OnClick(Button btn)
    {
        if (btn.name == "Voiture")
        {
            _camera = CarCam;
            CarCam.gameObject.SetActive(true);
            TruckCam.gameObject.SetActive(false);
            MotoCam.gameObject.SetActive(false);
            CenterBtn.SetActive(true);
        }
        if (btn.name == "Camion")
        {
            _camera = TruckCam;
            TruckCam.gameObject.SetActive(true);
            CarCam.gameObject.SetActive(false);
            MotoCam.gameObject.SetActive(false);
            CenterBtn.SetActive(false);
        }
        if (btn.name == "Moto")
        {
            _camera = MotoCam;
            MotoCam.gameObject.SetActive(true);
            CarCam.gameObject.SetActive(false);
            TruckCam.gameObject.SetActive(false);
            CenterBtn.SetActive(false);
        }
        if (btn.name == "BackMenu")
        {
            anim_manager.CamToInterior = false;
            Views.SetActive(false);
        }
        if (btn.name == "Left")
        {
            MirrorsBtn.SetActive(false);
            VehiculesBtn.SetActive(false);
            // Looking to a side hides the mirror and vehicle buttons, so only Return is available
            // until the view is reset.
            ReturnBtn.SetActive(true);
            ToLeft = true;
        }
        if (btn.name == "Center")
        {
            MirrorsBtn.SetActive(false);
            ReturnBtn.SetActive(true);
            ToCenter = true;
            VehiculesBtn.SetActive(false);
        }
        if (btn.name == "Right")
        {
            MirrorsBtn.SetActive(false);
            ReturnBtn.SetActive(true);
            ToRight = true;
            VehiculesBtn.SetActive(false);
        }
        if (btn.name == "Return")
        {
            ToRight= false;
            ToLeft= false;
            ToCenter= false;
            MirrorsBtn.SetActive(true);
            ReturnBtn.SetActive(false);
            VehiculesBtn.SetActive(true);
        }
    }

    private void Update()
    {
        // float1 and float2 give the viewport origin, float6 the height, and the width is float3
        // minus float4 times float5; for example 1 − 0.5 × 0.2 gives 0.9.
        _camera.rect = new Rect(float1, float2, float3 - float4 * float5, float6);
        // Each flag is pushed every frame, so the Animator follows the flags OnClick sets and
        // needs parameters with these exact names.
        _camera.GetComponent<Animator>().SetBool("ToLeft", ToLeft);
        _camera.GetComponent<Animator>().SetBool("ToRight", ToRight);
        _camera.GetComponent<Animator>().SetBool("ToCenter", ToCenter);
    }
}
