/*
 * Drives camera look and pinch zoom from touch input in a coroutine that runs once per frame at
 * end of frame and exits at once on devices without touch support. A single finger either counts
 * as a press or, once it moves fast enough or is held long enough, rotates this transform by yaw
 * and clamped pitch. Two fingers change Camera.main's field of view except in the title scene.
 * Other scripts read the results through the static Instance and properties such as IsPress,
 * TouchMoved and ScreenTapPosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TouchControls : MonoBehaviour
{

    private const string invertControlsKey = "InvertControls";

    public float minPitch = -45.0f;
    public float maxPitch = 45.0f;
    public float sensYaw = 1.0f;
    public float sensPitch = 1.0f;
    public bool useGyroLook = false;

    private float pitch;
    private float yaw;
    private bool m_hasMoved = false;
    /// <summary>
    /// float.MaxValue while no finger is down, so the held-time test on a move can't pass without a
    /// Began first.
    /// </summary>
    private float pressStartTime = float.MaxValue;
    private float m_touchPressDelay = 0.15f;
    /// <summary>
    /// Squared distance between the two fingers at the last pinch step.
    /// </summary>
    private float m_touchDistanceSqr = 0.0f;
    Vector3 m_tapCoordinates = new Vector3(0.0f, 0.0f, 0.0f);

    Crosshair3D m_crosshair;

    private static float FOV_MAX = 60.0f;

    private static TouchControls s_instance = null;

    public static TouchControls Instance
    {
        get { return s_instance; }
    }

    public bool IsLookAllowed { get; set; }

    public bool IsPress
    {
        // True for a single finger that hasn't turned into a drag.
        get { return m_hasMoved == false && Input.touchCount == 1; }
    }

    public Vector3 ScreenTapPosition
    {
        get { return m_tapCoordinates; }
    }

    public static float FOVScale
    {
        get
        {
            // 1 at the widest 60 degrees and smaller when zoomed in, so look speed drops as the
            // view narrows.
            return Camera.main.fieldOfView / FOV_MAX;
        }
    }

    private bool invertControls;

    public bool IsInvertControls
    {
        get
        {
            return invertControls;
        }

        private set
        {
            invertControls = value;
            // Stored inverted: 0 means inverted, so Start treats a missing key as inverted
            // controls.
            PlayerPrefs.SetInt(invertControlsKey, invertControls ? 0 : 1);
        }

    }

    public bool TouchMoved
    {
        get { return m_hasMoved; }
    }

    public bool TouchZoomed
    {
        get;
        private set;
    }

    private Coroutine inputCoroutine;

    void Start()
    {
        yaw = transform.localEulerAngles.y;
        pitch = transform.localEulerAngles.x;

        inputCoroutine = StartCoroutine(UpdateInput());

        s_instance = this;

        m_crosshair = FindObjectOfType<Crosshair3D>();
        IsLookAllowed = true;

        IsInvertControls = PlayerPrefs.GetInt(invertControlsKey, 0) == 0;
    }

    IEnumerator UpdateInput()
    {
        if (!Input.touchSupported)
            yield break;

        while (true)
        {
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {

                    m_hasMoved = false;
                    TouchZoomed = false;

                    pressStartTime = Time.time;
                    // Tap position in pixels with the near clip plane as depth, ready for a
                    // screen-to-world conversion.
                    m_tapCoordinates = new Vector3(touch.position.x, touch.position.y, Camera.main.nearClipPlane);
                    if (m_crosshair != null)
                        m_crosshair.UpdateCameraRay();


                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    // A move becomes a drag after more than 4 pixels in one frame (squared 16) or
                    // after the finger has been down for more than 0.15 s.
                    if (touch.deltaPosition.sqrMagnitude > 16.0f || Time.time - pressStartTime > m_touchPressDelay)
                    {
                        if (!useGyroLook && IsLookAllowed)
                        {
                            m_hasMoved = true;
                            m_tapCoordinates = new Vector3(touch.position.x, touch.position.y, Camera.main.nearClipPlane);

                            // Look is skipped while the crosshair reports a grab.
                            if (m_crosshair == null || !m_crosshair.IsGrabbed)
                            {
                                float fovScale = FOVScale;
                                int yawScale = 1500;
                                // With Screen.width 1500 and a 60 degree view, fovScale is 1 and a
                                // 10 pixel swipe turns 10 degrees; yaw is then wrapped and pitch
                                // clamped to the min/max range, and pitch is applied negated.
                                float deltaYaw = -touch.deltaPosition.x * yawScale * fovScale / Screen.width;
                                float deltaPitch = (IsInvertControls ? 1 : -1) * touch.deltaPosition.y * yawScale * fovScale / Screen.width;

                                yaw = MathEsc.WrapAngle180(yaw + deltaYaw);
                                pitch = Mathf.Clamp(pitch - deltaPitch, minPitch, maxPitch);

                                transform.localEulerAngles = new Vector3(-pitch, yaw, 0.0f);
                            }
                        }
                    }
                }
                
            }
            else if (Input.touchCount > 1)
            {
                if (SceneManager.GetActiveScene().name != "title")
                {
                    Touch firstTouch = Input.GetTouch(0);
                    Touch secondTouch = Input.GetTouch(1);

                    if (secondTouch.phase == TouchPhase.Began)
                    {
                        // A new second finger sets the baseline distance so the first pinch step
                        // doesn't jump.
                        m_touchDistanceSqr = (secondTouch.position - firstTouch.position).sqrMagnitude;
                    }
                    else if (firstTouch.phase == TouchPhase.Moved || secondTouch.phase == TouchPhase.Moved)
                    {
                        float currTouchDistance = (secondTouch.position - firstTouch.position).sqrMagnitude;

                        float touchDistanceDelta = currTouchDistance - m_touchDistanceSqr;
                        // Spreading the fingers from 100 to 200 pixels apart changes the squared
                        // distance by 30000, narrowing the view by 1.5 degrees; the result stays
                        // between 10 and 60.
                        Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView - touchDistanceDelta * 0.00005f, 10, FOV_MAX);

                        m_touchDistanceSqr = currTouchDistance;
                        TouchZoomed = true;
                    }
                }
            }
            else
            {
                // With no finger down, the press time is forgotten and the crosshair is set to not
                // grabbed.
                pressStartTime = float.MaxValue;

                if (m_crosshair != null)
                    m_crosshair.SetCrosshairGrabbed(false);
            }

            if (useGyroLook)
            {
                // Gyro rotation is applied on top each frame, scaled by 1.5.
                transform.Rotate(-Input.gyro.rotationRateUnbiased.x * 1.5f, -Input.gyro.rotationRateUnbiased.y * 1.5f, Input.gyro.rotationRateUnbiased.z * 1.5f);
            }

            yield return Util.WaitForEndOfFrame;
        }
    }

    public void ToggleInvertControls()
    {
        IsInvertControls = !IsInvertControls;
    }

    void OnDestroy()
    {
        if (inputCoroutine != null)
        {
            StopCoroutine(inputCoroutine);
            inputCoroutine = null;
        }
        // Clears the singleton so other scripts see null after this object is gone.
        s_instance = null;
    }
}
