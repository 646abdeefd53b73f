/*
 * Destroys its whole game object on Awake unless EffectsPlatform.PlatformMatch accepts the mask
 * and comparison set on it.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class PlatformTargetedObject : MonoBehaviour
{
    public int TargetedPlatformMask = 1;
    public EffectsPlatform.PlatformComparison ComparisonType = EffectsPlatform.PlatformComparison.BetterThanOrEqualTo;

	private void Awake()
	{
        if (!EffectsPlatform.PlatformMatch(TargetedPlatformMask, ComparisonType))
        {
            Destroy(this.gameObject);
        }
	}
}
