/*
 * Implements a three-position switch that the player throws by dragging. Use starts scrubbing,
 * which freezes the animator and drives one clip's normalized time from horizontal tap movement
 * each LateUpdate. Dragging past either end accepts the throw, sets Left or Right, locks the
 * widget and notifies the game. Releasing the accept button instead tweens the clip back to its
 * starting point. The stored state picks which restart trigger is used, and restart returns it to
 * Center.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ThrowSwitch : Widget
{
    public enum State
    {
        Center,
        Left,
        Right
    }

    public Collider leftCollider;
    public Collider rightCollider;
    public State state;

    private string scrubAnimState;
    private string scrubCancelState;
    private float scrubFraction;
    private Vector3 prevEuler;
    private Vector3 prevTapPosition;

    /// <summary>
    /// The setter records scrubMoved only on an actual change, which ScrubCancel uses to tell a
    /// press that never moved the switch from an abandoned drag.
    /// </summary>
    protected float scrubFrac
    {
        get
        {
            return scrubFraction;
        }

        set
        {
            if (scrubFraction != value)
            {
                scrubFraction = value;
                scrubMoved = true;
            }
        }

    }

    public float startingScrubValue;
    protected bool scrubMoved;
    protected bool scrubBegan;

    protected bool IsScrubbing
    {
        get; 
        private set;
    }

    private void LateUpdate()
    {
        if (IsScrubbing && scrubBegan)
        {
            if (Game.instance.Input.IsNewAcceptButtonUp)
            {
                ScrubCancel();
            }

            Vector3 tapPosition = TouchControls.Instance.ScreenTapPosition;
            float deltaX = tapPosition.x - prevTapPosition.x;
            // Horizontal movement maps at 0.005 per unit, so a 100-unit drag moves the clip half
            // its length; clamping keeps it within 0 to 1.
            scrubFrac = Mathf.Clamp(scrubFrac + deltaX * 0.005f, 0f, 1f);
            animator.Play(scrubAnimState, 0, scrubFrac);

            prevTapPosition = tapPosition;

            bool isComplete = ScrubIsComplete();
            if (isComplete)
            {
                ScrubAccept();
            }
        }
    }

    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return false;
    }

    public override bool CanUse(UseContext context)
    {
        return true;
    }

    public override string GetRestartState()
    {
        return "Reset";
    }

    /// <summary>
    /// Picks the reset animation that matches where the switch was thrown, so each thrown position
    /// plays its own reset.
    /// </summary>
    protected override string GetRestartTrigger()
    {
        switch (state)
        {
            case State.Center:
                return "Reset";

            case State.Left:
                return "Reset Left";

            case State.Right:
                return "Reset Right";

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    protected override void OnRestartEnd()
    {
        state = State.Center;
    }

    public override void Use(UseContext context)
    {
        ScrubToggle("Throwswitch_L_to_R", "Reveal");
        // scrubBegan gates LateUpdate, so dragging takes effect only after a use has started it.
        scrubBegan = true;
    }

    protected bool ScrubIsComplete()
    {
        // The outer 10 percent at either end counts as a completed throw.
        return scrubFrac >= 0.9f || scrubFrac <= 0.1f;
    }

    protected void ScrubOnAccept()
    {
        mode = WidgetMode.Locked;

        // The side reached decides the result, and the scrub value and clip are snapped fully to
        // that end.
        if (scrubFrac >= 0.9f)
        {
            state = State.Right;
            scrubFrac = 1;
            animator.Play("Activate Right", 0, 1f);
            Game.instance.OnThrowSwitchRight();
        }
        else
        {
            state = State.Left;
            scrubFrac = 0;
            animator.Play("Activate Left", 0, 1f);
            Game.instance.OnThrowSwitchLeft();
        }

        OnManipulateEnd();
    }

    protected void ScrubToggle(string scrubState, string cancelState)
    {
        scrubAnimState = scrubState;
        scrubCancelState = cancelState;

        if (IsScrubbing)
        {
            ScrubCancel();
        }
        else
        {
            ScrubStart();
        }
    }

    private void ScrubAccept()
    {
        IsScrubbing = false;
        animator.speed = 1;
        DefaultUseEffects();

        ScrubOnAccept();
    }

    private void ScrubCancel()
    {
        if (mode == WidgetMode.Revealed)
        {
            Sequence seq = DG.Tweening.DOTween.Sequence();

            // A press with no movement plays a small wiggle before returning. From a start of 0.5,
            // the clip goes to 0.55, then 0.45, taking 0.16 seconds each, with the widget locked
            // meanwhile.
            if (scrubFrac == startingScrubValue && !scrubMoved)
            {
                mode = WidgetMode.Locked;

                seq.Append(DOTween.To(
                    () => scrubFrac,
                    (float x) =>
                    {
                        scrubFrac = x;
                        animator.Play(scrubAnimState, 0, scrubFrac);
                    },
                    startingScrubValue + (startingScrubValue * 0.1f),
                    0.16f
                    )
                    .SetEase(Ease.InOutBounce)
                    );

                seq.Append(DOTween.To(
                        () => scrubFrac,
                        (float x) =>
                        {
                            scrubFrac = x;
                            animator.Play(scrubAnimState, 0, scrubFrac);
                        },
                        startingScrubValue - (startingScrubValue * 0.1f),
                        0.16f
                        )
                        .SetEase(Ease.InOutBounce)
                        );
            }

            // Every cancel ends with a 0.2 second bounce back to the starting value.
            seq.Append(DOTween.To(
                () => scrubFrac,
                (float x) =>
                    {
                        scrubFrac = x;
                        animator.Play(scrubAnimState, 0, scrubFrac);
                    },
                startingScrubValue,
                0.2f
                )
                .SetEase(Ease.OutBounce)
                );

            // Scrubbing ends, the cancel animation is shown at its end, and the animator resumes
            // normal speed only once the whole sequence has finished.
            seq.AppendCallback(() =>
                {
                    IsScrubbing = false;
                    animator.Play(scrubCancelState, 0, 1);
                    animator.speed = 1;
                    scrubFrac = startingScrubValue;
                    mode = WidgetMode.Revealed;
                });

            seq.Play();
            scrubBegan = false;
            OnManipulateEnd();
        }
    }

    private void ScrubStart()
    {
        // Only a revealed switch can start scrubbing, so a locked one, whether already thrown or
        // mid-wiggle, ignores Use.
        if (mode == WidgetMode.Revealed)
        { 
            scrubMoved = false;
            IsScrubbing = true;
            PlayActivateSound();
            animator.Play(scrubAnimState, 0, startingScrubValue);
            // Speed 0 freezes the animator, so later Play calls with a normalized time position
            // the clip by hand.
            animator.speed = 0;
            scrubFrac = startingScrubValue;
            state = State.Center;

            prevTapPosition = TouchControls.Instance.ScreenTapPosition;
            OnManipulateBegin();
        }
    }

    private void Throw(State newState, AudioClip clip, string trigger, System.Action fn)
    {
        state = newState;
        audioSource.clip = clip;
        Util.SetAnimatorTriggerWithCallbacks(
            this,
            animator,
            trigger,
            trigger,
            null, () => {
                audioSource.Play();
                fn();
            }
        );
    }
}
