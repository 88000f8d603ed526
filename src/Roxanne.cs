/*
 * Runs a guide character whose world-space label is turned each frame to face away from the
 * camera. After a failed placement it teleports to `X0`, shows a warning, and walks toward `X1`,
 * then waves. Both points must be set before `Animation(false)` runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Roxanne : MonoBehaviour, IWorldCanvas
{
    [SerializeField] private RectTransform _worldSpaceRect;
    [SerializeField] private Text _text;
    private Transform _x1;
    private Transform _x0;
    private Animator _animator;
    [SerializeField] private float _speed;

    public Transform X1 { set { _x1 = value; } }
    public Transform X0 { set { _x0 = value; } }
    public void NormalToCamera(RectTransform worldSpaceRect)
    {
        // The target is the point mirrored through the label away from the camera. For example, a
        // rect at (0,0,0) with the camera at (0,0,-10) looks at (0,0,10), so its forward axis
        // points away from the camera.
        worldSpaceRect.LookAt(2 * worldSpaceRect.position - Camera.main.transform.position);
    }

    void OnEnable()
    {
        _animator = GetComponent<Animator>();
    }
    // Update is called once per frame
    void Update()
    {
        NormalToCamera(_worldSpaceRect);
    }

    public IEnumerator Animation(bool success)
    {
        if (success)
            yield break;
        transform.position = _x0.position;
        transform.rotation = _x0.rotation;

        _text.text = "Attention! Certains samouraïs sont dans une zone dangereuse!";
        _animator.SetBool("Walk", true);
        // The walk goes on until both the x and the z distance to the target are within 0.1.
        while (Mathf.Abs(transform.position.z - _x1.position.z) > 0.1f
            || Mathf.Abs(transform.position.x - _x1.position.x) > 0.1f)
        {
            // `Lerp` with t = deltaTime·speed covers a fixed fraction of the remaining gap, so the
            // walk slows as it nears `X1`. For example, speed 2 at 60 fps covers about 3.3% of the
            // gap per frame. Yielding after both position and rotation makes each pass take two
            // frames.
            Vector3 pos = Vector3.Lerp(transform.position, _x1.position, Time.deltaTime * _speed);
            transform.position = pos;
            yield return pos;
            Quaternion rot = Quaternion.Lerp(transform.rotation, _x1.rotation, Time.deltaTime * _speed);
            transform.rotation = rot;
            yield return rot;
        }
        _animator.SetBool("Walk", false);
        _animator.SetBool("Wave", true);
    }
}
