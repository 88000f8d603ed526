/*
 * Switches among seven preview cameras by the clicked button's name. It shows the matching
 * description and remembers the matching situation. Enabling the object selects the first scene.
 * The chosen camera's viewport gets x `float1`, y `float2`, width `float3` − `float4`·`float5`,
 * and height `float6`. `OnSituationChoosen` hands the camera and situation to the menu camera and
 * `GameManager`, then hides the selector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenePreview : MonoBehaviour
{
    public Camera Cam1, Cam2, Cam3, Cam4, Cam5, Cam6, Cam7;
    [SerializeField]
    private Camera _camera;

    public Text Description;
    public Text Desc1, Desc2, Desc3, Desc4, Desc5, Desc6, Desc7;

    public float float1, float2, float3, float4, float5, float6;

    public AnimatorManager anim_manager;
    public GameObject SceneSelection;


    public Transform Situation1, Situation2, Situation3, Situation4, Situation5, Situation6, Situation7;
    private Transform _situationSelected;
    private void OnEnable()
    {
        OnClick(null);
    }
    public void OnClick(Button btn)
    {

        // Buttons are matched by their GameObject name.
        if (btn == null || btn.name == "Scene1")
        {

            _camera = Cam1;
            Cam1.gameObject.SetActive(true);
            Description.text = Desc1.text;
            _situationSelected = Situation1;

            if (btn == null)
            {
                Cam1.gameObject.SetActive(false);
                _camera.rect = new Rect(float1, float2, float3 - (float4 * float5), float6);
                Cam1.gameObject.SetActive(true);
                // The other previews are turned off as the scene checks below would do.
                foreach (Camera cam in new[] { Cam2, Cam3, Cam4, Cam5, Cam6, Cam7 })
                    cam.gameObject.SetActive(false);
                return;
            }

        }
        else
        {
            Cam1.gameObject.SetActive(false);


        }
        // These checks are separate `if`s, not `else if`s. Each one turns its camera off unless it
        // is the match, so after all seven, only the chosen camera is on.
        if (btn.name == "Scene2")
        {

            _camera = Cam2;
            Cam2.gameObject.SetActive(true);

            Description.text = Desc2.text;
            _situationSelected = Situation2;

        }
        else
        {
            Cam2.gameObject.SetActive(false);


        }

        if (btn.name == "Scene3")
        {

            _camera = Cam3;
            Cam3.gameObject.SetActive(true);

            Description.text = Desc3.text;
            _situationSelected = Situation3;
        }
        else
        {
            Cam3.gameObject.SetActive(false);


        }

        if (btn.name == "Scene4")
        {

            _camera = Cam4;
            Cam4.gameObject.SetActive(true);

            Description.text = Desc4.text;
            _situationSelected = Situation4;
        }
        else
        {
            Cam4.gameObject.SetActive(false);


        }


        if (btn.name == "Scene5")
        {

            _camera = Cam5;
            Cam5.gameObject.SetActive(true);

            Description.text = Desc5.text;
            _situationSelected = Situation5;
        }
        else
        {
            Cam5.gameObject.SetActive(false);


        }


        if (btn.name == "Scene6")
        {

            _camera = Cam6;
            Cam6.gameObject.SetActive(true);
            Description.text = Desc6.text;

            _situationSelected = Situation6;
        }
        else
        {
            Cam6.gameObject.SetActive(false);


        }


        if (btn.name == "Scene7")
        {

            _camera = Cam7;
            Cam7.gameObject.SetActive(true);

            Description.text = Desc7.text;
            _situationSelected = Situation7;

        }
        else
        {
            Cam7.gameObject.SetActive(false);


        }

        // `BackMenu` matches no scene, so all seven cameras are off and `_camera` keeps the
        // previous choice, which still gets the viewport below.
        if (btn.name == "BackMenu")
        {

            anim_manager.CamToPlay = false;
            SceneSelection.SetActive(false);

        }



        // For example, `float3` 1, `float4` 0.25 and `float5` 2 give a viewport width of 0.5.
        _camera.rect = new Rect(float1, float2, float3 - (float4 * float5), float6);
    }

    public void OnSituationChoosen()
    {
        MenuCamera.Instance.SwitchCamera(_camera);
        GameManager.Instance.InitializeSituation(_situationSelected);
        gameObject.SetActive(false);
    }
    private void Update()
    {
    }
}
