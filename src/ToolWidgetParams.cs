using UnityEngine;

/// <summary>
/// Contains data about how the tool behaves when its held or combining
/// </summary>
public class ToolWidgetParams : MonoBehaviour
{
    /// <summary>
    /// How the object behaves while the player is holding it.
    /// </summary>
    [System.Serializable]
    public class Held
    {
        [Header("How the object behaves while the player is holding it.")]
        public Vector3 relPitchYawRoll;
        public Transform[] tweenPoints;
        public float verticalLookScale = 1f;
        public float distFromEye = 0.5f;
        public float distUp = -0.2f;
        public float distRight = 0.2f;
        public float tweenPercentagePerFrame = 2.5f;
        public float putDownTweenTime = 0.25f;
        public EasingType tweenEase = EasingType.Sine;
    }


    /// <summary>
    /// How the object acts when combined or interacting with other objects.
    /// </summary>
    [System.Serializable]
    public class Combine
    {
        public Vector3 relPitchYawRoll;
        public float offsetEyeWeight;
        [Header("How the object acts when combined or interacting with other objects.")]
        public string animTrigger = "Activate";
        public float offsetDist = 0.5f;
        public float offsetUpWeight = 1f;
        public float offsetSurfaceNormalWeight = 1f;
    }

    public Held held;
    public Combine combine;
}
