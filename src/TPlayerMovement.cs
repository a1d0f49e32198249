using System.Collections.Generic;
using EZCameraShake;
using UnityEngine;

/// <summary>
/// The player's controller: holds the enemies FieldOfView sees and shakes the camera for ability hits.
/// </summary>
public class TPlayerMovement : MonoBehaviour
{
    public List<GameObject> enemies = new List<GameObject>();
    public CameraShaker cameraShake;

    public void ShakeCamera()
    {
        cameraShake.ShakeOnce(4f, 4f, .1f, 1f);
    }
}
