using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A tool is something that can be held and used on other objects in the scene
/// </summary>
public abstract class Tool : Holdable
{
    public Collider Target
    {
        get
        {
            return attachedPointer.RaycastHit.collider;
        }
    }

    private System.Action customAnimCallback;

    /// <summary>
    /// Default behavior for using the tool. Will raytrace to hit something in front of the user.
    /// </summary>
    public void UseOnFocusPoint(System.Action animCallback = null, bool returnAfterComplete = false, string trigger = null)
    {
        Vector3 forwardDir = attachedPointer.EyeTransform.forward;
        RaycastHit hit = attachedPointer.RaycastHit;
        Vector3 dir = hit.normal * toolParams.combine.offsetSurfaceNormalWeight +
            -forwardDir * toolParams.combine.offsetEyeWeight +
            Vector3.up * toolParams.combine.offsetUpWeight;
        dir.Normalize();
        Vector3 toolCombinePos = dir * toolParams.combine.offsetDist + hit.point;

        UseOnPoint(toolCombinePos, forwardDir, trigger, animCallback, returnAfterComplete);
    }


    public virtual void OnFailedCombine()
    { }

    protected void FireToolHitCallback()
    {
        if (customAnimCallback != null)
        {
            Action tmp = customAnimCallback;
            customAnimCallback = null;
            tmp();
        }
    }

    /// <summary>
    /// Runs the arm animation and moves the tool to the given point.
    /// Will return to idle after the animation is complete
    /// </summary>
    public virtual void UseOnPoint(Vector3 pos, Vector3 offsetDir, string trigger = null, System.Action animCallback = null, bool returnAfterComplete = false)
    {
        if (attachedPointer == null)
        {
            if (animCallback != null)
            {
                animCallback();
            }

            if (returnAfterComplete)
            {
                PutDown(0f);
            }

            return;
        }

        if (string.IsNullOrEmpty(trigger))
        {
            trigger = toolParams.combine.animTrigger;
        }

        customAnimCallback = animCallback;
        mode = WidgetMode.HeldUseOnPoint;
        transform.DOKill();
        transform.position = pos;
        Quaternion relPYR = Quaternion.Euler(
            toolParams.combine.relPitchYawRoll.x,
            toolParams.combine.relPitchYawRoll.y,
            toolParams.combine.relPitchYawRoll.z
        );
        Vector3 focus = pos + offsetDir;
        transform.LookAt(focus, Vector3.up);
        transform.rotation = transform.rotation * relPYR;
        Util.SetAnimatorTriggerWithCallbacks(
            target: this,
            animator: animator,
            playStateName: trigger,
            resetStateName: trigger,
            customAnimTimer: null,
            callback: () => {
                if (returnAfterComplete)
                {
                    PutDown(0f);
                }
                else
                {
                    mode = WidgetMode.HeldIdle;
                }
            }
        );
    }
}
