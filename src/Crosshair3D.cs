/*
 * Acts as the pointer: each LateUpdate it sphere-casts from the main camera through the screen tap
 * position and parks a crosshair quad just in front of whatever it hits. The quad switches between
 * two texture regions for idle and grabbed states. When an idle, enabled holdable is attached, the
 * same pass eases that holdable toward a spot offset from the camera. OnGameUnpaused reruns the
 * pass once with a full-step tween so the holdable snaps into place when play resumes.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class Crosshair3D : MonoBehaviour, IPointer
{
    public Transform TargetTransform { get; private set; }
    public Transform EyeTransform { get; private set; }
    public RaycastHit RaycastHit { get; private set; }
    public Holdable AttachedHoldable { get; set; }
    public bool IsGrabbed { get; private set; }

    public Vector3 HoldableTargetPosition { get; private set; }

    public const string enabledCrosshairKey = "ShowCrosshair";

    private MeshFilter quadMesh;
    private Vector2[] idleUvs;
    private Vector2[] heldUvs;
    public float offsetFromObjects = 0.1f;

    [Conditional("UNITY_EDITOR")] void OnGUI()
    {
        if (RaycastHit.collider)
        {
        }
    }

    // Use this for initialization
    void Start () {

        // The quad is drawn only when the stored preference equals 1, and the default is 0, so it
        // stays hidden unless that preference has been turned on.
        TargetTransform = this.transform;

        quadMesh = GetComponent<MeshFilter>();
        InitializeUvs();

        MeshRenderer r = gameObject.GetComponent<MeshRenderer>();
        r.enabled = PlayerPrefs.GetInt(enabledCrosshairKey, 0) == 1;
    }

    private void InitializeUvs()
    {
        idleUvs = new []
        {
            new Vector2(0, .5f),
            new Vector2(.5f, 1),
            new Vector2(.5f, .5f),
            new Vector2(0, 1)
        };

        heldUvs = new []
        {
            new Vector2(.5f, .5f),
            new Vector2(1, 1),
            new Vector2(1, .5f),
            new Vector2(.5f, 1)
        };

        // Subtracting (0, 0.5) shifts both sets into the lower half of the texture: idle ends up
        // at x 0 to 0.5 and y 0 to 0.5, and held at x 0.5 to 1 over the same y range.
        var uvOffset = new Vector2(0, .5f);
        for (int i = 0; i < 2; ++i)
        {
            var uvArray = i == 0 ? idleUvs : heldUvs;
            for (int j = 0; j < 4; ++j)
                uvArray[j] -= uvOffset;
        }

        quadMesh.mesh.uv = idleUvs;
    }

    public Ray UpdateCameraRay()
    {
        Transform cameraTransform = Camera.main.transform;
        EyeTransform = cameraTransform;
        Ray cameraRay = Camera.main.ScreenPointToRay(TouchControls.Instance.ScreenTapPosition);
        RaycastHit hit;
        // A 0.025-radius sphere makes hits easier to land than a thin ray. RaycastHit is updated
        // only on a hit farther than the offset, so on a miss it keeps the previous hit.
        bool didHit = Physics.SphereCast(cameraRay, 0.025f, out hit);
        if (didHit && hit.distance > offsetFromObjects)
        {
            RaycastHit = hit;
            // Places the quad offsetFromObjects short of the surface and turns it to face the
            // camera.
            transform.position = cameraRay.GetPoint(hit.distance - offsetFromObjects);
            transform.forward = -cameraRay.direction;
            lastDist = hit.distance - offsetFromObjects;
        }
        else
        {
            // On a miss, or on a hit too close to pull back, the quad keeps the last good distance
            // along the new ray, starting at 1.
            transform.position = cameraRay.GetPoint(lastDist);
            transform.forward = -cameraRay.direction;
        }

        return cameraRay;
    }

    private float lastDist = 1f;
	
	// Update is called once per frame
	void LateUpdate ()
    {
        UpdateCameraRay();

        if (AttachedHoldable && AttachedHoldable.IsIdle && AttachedHoldable.toolParams.enabled)
        {
            var lookAtPoint = EyeTransform.position + EyeTransform.forward * 100f;
            UpdateAttachedHoldablePosition(AttachedHoldable, EyeTransform, lookAtPoint);
        }
        else
        {
            HoldableTargetPosition = Vector3.zero;
        }
    }

    public void OnGameUnpaused(bool newPauseState)
    {
        //We only care about holdables right when the player unpauses
        if (newPauseState) return;

        //If we don't have a held idle holdable or our tool params are off, leave early
        if (AttachedHoldable == null || AttachedHoldable.mode != WidgetMode.HeldIdle || !AttachedHoldable.toolParams.enabled) return;

        //Cache tween alpha, snap holdable to their spot, reassign tween alpha
        ToolWidgetParams.Held heldParams = AttachedHoldable.toolParams.held;
        // Only a holdable that is in HeldIdle mode with enabled tool params gets this snap.
        var tweenAlpha = heldParams.tweenPercentagePerFrame;

        heldParams.tweenPercentagePerFrame = 100f;
        UpdateCameraRay();

        var lookAtPoint = EyeTransform.position + EyeTransform.forward * 100f;
        UpdateAttachedHoldablePosition(AttachedHoldable, EyeTransform, lookAtPoint);

        heldParams.tweenPercentagePerFrame = tweenAlpha;
    }

    public void SetCrosshairGrabbed(bool isGrabbed)
    {
        IsGrabbed = isGrabbed;
        // Swaps between the idle and held halves of the texture that InitializeUvs prepared.
        quadMesh.mesh.uv = isGrabbed ? heldUvs : idleUvs;
    }

    private void UpdateAttachedHoldablePosition(Holdable holdable, Transform eyeTransform, Vector3 lookAtPoint)
    {
        //Move object to laser position
        //Rotate object to camera rotation
        var toolForward = eyeTransform.forward;
        var toolOrigin = eyeTransform.position;

        var toolParams = holdable.toolParams;

        // Scaling the vertical part before normalising changes how much the tool follows up and
        // down looks; a scale of 0 keeps it level with the horizon.
        toolForward.y *= toolParams.held.verticalLookScale;
        toolForward.Normalize();

        //Figure out the FOV scale so things aren't massive in VR
        var fovScale = TouchControls.FOVScale;

        var offset = toolForward *
                     toolParams.held.distFromEye +
                     eyeTransform.up * toolParams.held.distUp * fovScale +
                     eyeTransform.right * toolParams.held.distRight * fovScale;

        // distFromEye is not scaled by FOV; only the up and right offsets are.
        HoldableTargetPosition = toolOrigin + offset;

        var heldParams = holdable.toolParams.held;
        float alpha = Easing.EaseOut(heldParams.tweenPercentagePerFrame * .01f, heldParams.tweenEase);
        // Moves only a fraction of the way each frame, so the holdable trails behind the target
        // instead of jumping to it.
        holdable.transform.position = Vector3.Lerp(holdable.transform.position, HoldableTargetPosition, alpha);

        //Rotate
        var relativeRot = Quaternion.Euler(toolParams.held.relPitchYawRoll.x, toolParams.held.relPitchYawRoll.y, toolParams.held.relPitchYawRoll.z);
        // Aiming at the far look point shifted by the same offset turns the holdable parallel to
        // the eye's forward before the configured pitch, yaw and roll are added.
        holdable.transform.LookAt(lookAtPoint + offset);
        holdable.transform.rotation = holdable.transform.rotation * relativeRot;
    }
}
