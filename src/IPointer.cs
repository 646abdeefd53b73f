/*
 * Contract exposing a pointer's target and eye transforms, its raycast hit and attached holdable.
 */
using UnityEngine;

public interface IPointer
{
	Transform 		TargetTransform { get; }
	Transform 		EyeTransform { get; }
	RaycastHit 		RaycastHit { get; }
	Holdable 		AttachedHoldable { get; set; }
}
