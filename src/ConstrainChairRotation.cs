/*
 * Turns a chair to follow the main camera's heading whenever the camera is within
 * maxUpdateDistance of it on the horizontal plane, keeping the chair's original pitch and roll.
 */
using UnityEngine;

public class ConstrainChairRotation : MonoBehaviour {
    [Tooltip("The max distance from the camera that the chair will match the player's rotation.")]
    [SerializeField] float maxUpdateDistance = 0.35f;
    [SerializeField] float maxDegreesPerFrame = 3f;

    private Vector3 originalRotation;
    private float originalYawOffset;

    void Awake()
    {
        originalRotation = this.transform.localEulerAngles;
        // The yaw offset is kept from the start: with the chair at 90 and the camera at 30 the
        // offset is 60, and Start then places the chair at the camera yaw plus 60.
        originalYawOffset = originalRotation.y - Camera.main.transform.eulerAngles.y;
    }

    void Start()
    {
        this.transform.localEulerAngles = new Vector3(originalRotation.x, Camera.main.transform.eulerAngles.y + originalYawOffset, originalRotation.z);
    }

    void Update()
    {
        var center = Camera.main.transform;
        var cameraPosition = center.position;
        var targetToPlayer = new Vector2(cameraPosition.x, cameraPosition.z) - new Vector2(transform.position.x, transform.position.z);
        var sqrMagnitude = targetToPlayer.sqrMagnitude;
        // Compares squared lengths to avoid a square root; 0.35 becomes 0.1225.
        if (sqrMagnitude > maxUpdateDistance * maxUpdateDistance)
        {
            return;
        }
        Vector3 intendedRotation = new Vector3(originalRotation.x, center.eulerAngles.y + originalYawOffset, originalRotation.z);

        // MoveTowardsAngle turns each axis by at most maxDegreesPerFrame per Update and takes the
        // short way across the 360 wrap, so the turning speed depends on the frame rate.
        this.transform.localEulerAngles = new Vector3(
            Mathf.MoveTowardsAngle(transform.localEulerAngles.x, intendedRotation.x, maxDegreesPerFrame),
            Mathf.MoveTowardsAngle(transform.localEulerAngles.y, intendedRotation.y, maxDegreesPerFrame),
            Mathf.MoveTowardsAngle(transform.localEulerAngles.z, intendedRotation.z, maxDegreesPerFrame)
            );
    }
}
