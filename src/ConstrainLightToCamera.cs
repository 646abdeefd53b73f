/*
 * Each frame sets the world rotation to the camera's yaw combined with the fixed pitch and roll in
 * DefaultOrientation.
 */
using UnityEngine;

public class ConstrainLightToCamera : MonoBehaviour {
    public Camera camera;
    public Vector3 DefaultOrientation;

    void Update()
    {
        this.transform.eulerAngles = new Vector3(DefaultOrientation.x, camera.transform.eulerAngles.y, DefaultOrientation.z);
    }
}
