using UnityEngine;

/// <summary>
/// A world-space canvas that turns to face the camera.
/// </summary>
public interface IWorldCanvas
{
    void NormalToCamera(RectTransform worldSpaceRect);
}
