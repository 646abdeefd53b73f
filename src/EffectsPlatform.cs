/*
 * Keeps the hardware class in a static field and answers questions about it. Awake sets the class
 * from VRSettings.enabled, and the HardwareType setter lets other code override it. The
 * PlatformHardware values are single bits, and their numeric order is the ranking used by the
 * better and worse comparisons.
 */
using UnityEngine;
using UnityEngine.VR;

[ExecuteInEditMode]
public class EffectsPlatform : MonoBehaviour {

    [SerializeField]
    public PlatformHardware EmulatedHardwareType;

	/// <summary>
	/// Until some Awake runs, the class is LowEndVR, so IsVR returns true.
	/// </summary>
	static PlatformHardware _hardwareType = PlatformHardware.LowEndVR;
	public static PlatformHardware HardwareType { 
		get {
			return _hardwareType;
		}
		set {
			_hardwareType = value;
		}
	}

    [System.Serializable]
	public enum PlatformHardware {
		/// <summary>
		/// The values are bits 1, 2, 4 and 8, and Everything has all low 16 bits set, so it shares
		/// a bit with any class.
		/// </summary>
		LowEndVR = 1 << 0,
		LowEnd = 1 << 1,
		HighEndVR = 1 << 2,
		HighEnd = 1 << 3,
        Everything = 0xFFFF,
	}

    [System.Serializable]
    public enum PlatformComparison
    {
        Not = 0,
        Equals,
        BetterThan,
        BetterThanOrEqualTo,
        WorseThan,
        WorseThanOrEqualTo,
    }

    void Awake() {
        if (VRSettings.enabled) {
            _hardwareType = PlatformHardware.LowEndVR;
        } else {
            _hardwareType = PlatformHardware.LowEnd;
        }
    }

    public static bool IsVR() {
        // This returns true whenever VR is enabled, whatever class is stored.
        return (VRSettings.enabled) || (_hardwareType == PlatformHardware.LowEndVR) || 
            (_hardwareType == PlatformHardware.HighEndVR);
    }

    public static bool HasHeadTracking() {
        return (_hardwareType == PlatformHardware.HighEndVR);
    }

    public static bool PlatformMatch(PlatformHardware targetedPlatform, PlatformComparison comparisonType=PlatformComparison.Equals) {
        return PlatformMatch((int)targetedPlatform, comparisonType);
    }

    /// <summary>
    /// The better and worse tests compare the mask's numeric value with the current class; with
    /// LowEnd (2) and target LowEndVR (1), BetterThanOrEqualTo gives 1&lt;=2, which is true. If the
    /// test of BetterThanOrEqualTo or WorseThanOrEqualTo fails, it falls through to the bit test
    /// below, so Everything still matches; BetterThan and WorseThan use only their order test.
    /// </summary>
    public static bool PlatformMatch(int targetedPlatformMask, PlatformComparison comparisonType=PlatformComparison.Equals) {
        if (comparisonType == PlatformComparison.BetterThanOrEqualTo && (targetedPlatformMask <= (int)HardwareType))
        {
            return true;
        }
        if (comparisonType == PlatformComparison.BetterThan && (targetedPlatformMask < (int)HardwareType)) {
            return true;
        }
        if (comparisonType == PlatformComparison.WorseThanOrEqualTo && (targetedPlatformMask >= (int) HardwareType)) {
            return true;
        }
        if (comparisonType == PlatformComparison.WorseThan) {
            if (targetedPlatformMask > (int)HardwareType) {
                return true;
            }
        } else if (comparisonType != PlatformComparison.BetterThan) {
            // Equals is true when the mask shares a bit with the current class, and Not is true
            // when it shares none; with LowEnd current, a mask of LowEnd|HighEnd (10) passes
            // Equals and fails Not.
            if (((targetedPlatformMask & (int)HardwareType) != 0) != (comparisonType == PlatformComparison.Not)) {
                return true;
            }
        }
        return false;
    }
}
