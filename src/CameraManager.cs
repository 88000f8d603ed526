using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraManager : MonoBehaviour
{
    [SerializeField]
    private Camera _mainCamera;
    [SerializeField]
    private List<Camera> _cameras;
    [SerializeField]
    private List<GameObject> _positions;
    [SerializeField]
    private Button _nextView;
    [SerializeField]
    private Button _skip;

    private Camera _currentCamera;
    private int _posIndex;
    /// <summary>
    /// -1 stands for "main camera active"; NextCamera increments before indexing so the first press
    /// shows _cameras[0].
    /// </summary>
    private int _currentVehicleCameraIndex = -1;

    // Start is called before the first frame update
    void Start()
    {
        //If the maincamera was not assigned in inspector try to find one in the scene
        if (_mainCamera == null)
        {
            GameObject mainCameraObject = GameObject.FindGameObjectWithTag("MainCamera");
            _mainCamera = mainCameraObject != null ? mainCameraObject.GetComponent<Camera>() : null;
            // If no main camera has been found show an error.
            if (_mainCamera == null)
            {
                Debug.LogError("Please associate a mainCamera to the CameraManager or, give to the main camera of the scene the tag : MainCamera");
            }
            else
            {
                _mainCamera.gameObject.SetActive(true);
                _currentCamera = _mainCamera;
                Debug.Log("je viens de set la main camera et _currentCamera vaut : " + _currentCamera.name);
            }
        }
        else
        {
            _mainCamera.gameObject.SetActive(true);
            _currentCamera = _mainCamera;
        }
        //If no camera has been assigned try to find the monocular and binoculars images
        if (_cameras == null || _cameras.Count <= 0)
        {
            _cameras = new List<Camera>();
            // Vehicle cameras found by tag start disabled so only the main camera renders at
            // startup.
            List<GameObject> monocularCameras = new List<GameObject>(GameObject.FindGameObjectsWithTag("VehicleCamera"));
            foreach (GameObject monoCamera in monocularCameras)
            {
                Camera camera = monoCamera.GetComponent<Camera>();
                if (camera == null)
                {
                    Debug.LogError("The object " + monoCamera.name + " has been marked as VehicleCamera while no camera component attached on it");
                }
                else
                {
                    _cameras.Add(camera);
                    camera.gameObject.SetActive(false);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CameraPosition()
    {
        // Teleports whichever camera is tagged MainCamera, not _currentCamera, to the next stored
        // position; the index wraps to 0 after the last one, so with 3 positions the order is
        // 0,1,2,0.
        Camera.main.transform.position = _positions[_posIndex].transform.position;
        Camera.main.transform.rotation = _positions[_posIndex].transform.rotation;
        _posIndex++;
        if (_posIndex >= _positions.Count)
        {
            _posIndex = 0;
        }
    }

    /// <summary>
    /// Cycles main camera, then each vehicle camera in list order, then back to main. Index -1
    /// means the main camera is showing; with 2 vehicle cameras the index goes -1,0,1,-1.
    /// </summary>
    public void NextCamera()
    {
        // The outgoing view is switched off first so only one camera is ever active after the
        // call.
        _currentCamera.gameObject.SetActive(false);
        _currentVehicleCameraIndex++;
        if (_currentVehicleCameraIndex < _cameras.Count)
        {
            _cameras[_currentVehicleCameraIndex].gameObject.SetActive(true);
            _cameras[_currentVehicleCameraIndex].tag = "MainCamera";
            _currentCamera = _cameras[_currentVehicleCameraIndex];
        }
        else
        {
            _currentVehicleCameraIndex = -1;
            _mainCamera.gameObject.SetActive(true);
            _currentCamera = _mainCamera;
        }
    }

    public void Skip()
    {
        _currentCamera.gameObject.SetActive(false); //Turn off current camera view
        _mainCamera.gameObject.SetActive(true); //Turn on main camera - day camera
        _currentCamera = _mainCamera; //Set _currentCamera to be _mainCamera
        // The index is kept when skipping from the middle of the list, so the next NextCamera
        // resumes after the skipped vehicle; it resets only when the last vehicle camera was
        // showing.
        if (_currentVehicleCameraIndex >= _cameras.Count - 1)
        {
            _currentVehicleCameraIndex = -1; //Reset _currentVehicleCameraIndex to -1 making the next camera the first on the 'line'
        }
    }
}
