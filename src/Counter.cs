/*
 * Runs a three-wheel mechanical counter with a grey button that counts up and a red button that
 * submits the count. Pressing grey sets count speed to index 0 and adds one at once. While the
 * accept button stays held, Update adds one more each time spinnerTimer runs out and moves to the
 * next speed entry each time speedStateTimer runs out. Each increment turns the ones wheel, and
 * carries turn the tens and hundreds wheels. The red button's animation hands off to
 * SubmitCounter, which reports the value to Game and then zeroes the count.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Experimental.Director;

public class Counter : Widget
{
    public int count;

    /// <summary>
    /// One entry per speed stage: how many increments per second, how much faster the wheel tweens
    /// run, and how long the stage lasts before the next entry takes over.
    /// </summary>
    [System.Serializable]
    public class CounterSpeedInfo
    {
        public float NumbersPerSecond = 1;
        public float AnimatorSpeed = 1;
        public float SpeedSettingDuration = 3f;
    }

    [SerializeField] private Collider greyButtonCollider;
    [SerializeField] private Collider redButtonCollider;

    /// <summary>
    /// Use indexes these as 0 for ones, 1 for tens and 2 for hundreds.
    /// </summary>
    [SerializeField] private Transform[] wheelXforms;

    [SerializeField] private AudioClip greyAudioClip;
    [SerializeField] private AudioClip redAudioClip;

    /// <summary>
    /// Wheel tween length at AnimatorSpeed 1; each stage divides it, so AnimatorSpeed 3 gives 0.05
    /// s.
    /// </summary>
    float baseAnimationTime = 0.15f;

    [SerializeField]
    private CounterSpeedInfo[] speedDefinitions;

    //Field state vars
    private bool spinnerIsActive;
    private int speedSettingIdx;
    private int numOfButtonPresses;
    private float spinnerTimer;
    private float speedStateTimer;
    /// <summary>
    /// Set to the time of a grey press made while count is 0, and read when the release count is
    /// checked in Update.
    /// </summary>
    private float fastestInTheWildStartTime = float.MaxValue;

    private void AdvanceSpeedState()
    {
        SetSpeedState(speedSettingIdx + 1);
    }

    protected override void OnRevealBegin()
    {
        var colliders = GetComponentsInChildren<Collider>();
        foreach (var collider in colliders)
        {
            collider.enabled = true;
        }

        ResetWheel(0);
        ResetWheel(1);
        ResetWheel(2);

        base.OnRevealBegin();
    }

    private void SetSpeedState(int newStateIdx)
    {
        // Past the last entry the index and timer stay unchanged, so the repeated
        // AdvanceSpeedState calls made while the timer sits at 0 do nothing.
        if (newStateIdx >= speedDefinitions.Length) return; //we are at max speed already
        
        speedSettingIdx = newStateIdx;
        CounterSpeedInfo speedInfo = speedDefinitions[speedSettingIdx];
        speedStateTimer = speedInfo.SpeedSettingDuration;
    }

    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return false;
    }
    public override bool CanUse(UseContext context)
    {
        return true;
    }
    public override void Use(UseContext context)
    {
        var col = context.pointer.RaycastHit.collider;
        if (col == greyButtonCollider)
        {
            SetSpeedState(0);

            // Only a press that starts from zero restarts the timing window that Update checks.
            if (count == 0)
            {
                fastestInTheWildStartTime = Time.time;
            }

            spinnerIsActive = true;
            // The first automatic increment comes one step interval after the press;
            // NumbersPerSecond 4 gives 0.25 s.
            spinnerTimer = 1f / speedDefinitions[speedSettingIdx].NumbersPerSecond;

            float animationTime = baseAnimationTime / speedDefinitions[speedSettingIdx].AnimatorSpeed;

            // Restarts the press animation from its first frame at normal speed, undoing any pause
            // that Update applied during an earlier hold.
            animator.Play("Grey_Button", 0, 0f);
            animator.speed = 1;
            animator.SetTime(0);

            count++;

            // Each digit is 36 degrees of a full turn. Going from 109 to 110 sets ones to 0, which
            // turns the tens wheel to 1 * 36 = 36 degrees; tens is not 0, so the hundreds wheel
            // stays where it is.
            int ones = count % 10;
            IncrementWheel(0, animationTime, ones * 36);

            if (ones == 0)
            {
                int tens = (count % 100) / 10;
                IncrementWheel(1, animationTime, tens * 36);

                if (tens == 0)
                {
                    int hundos = count / 100;
                    IncrementWheel(2, animationTime, hundos * 36);
                }
            }
        }
        else if (col == redButtonCollider)
        {
            // SubmitCounter is passed to TriggerAnimation as a callback, so submission runs only
            // when TriggerAnimation invokes it and not during Use itself.
            TriggerAnimation("Red Button", "Red_Button", null, SubmitCounter);
            Game.instance.OnButtonPress();
            Game.instance.OnPerfectionistButtonPress();
        }
    }

    private void SubmitCounter()
    {
        audioSource.clip = redAudioClip;
        audioSource.Play();

        // Only the three visible digits are submitted: 1234 is sent as 234.
        var success = Game.instance.OnCounterSubmit(count % 1000);
        if (success)
        {
            count = 0;
            numOfButtonPresses = 0;
            return;
        }

        // reset any incorrect wheels, knock off the lower counts
        int dividend = 10;
        // Each term isolates one digit's place value. For count 305 the ones term is 5 and the
        // hundreds term is 300, so wheels 0 and 2 reset; the tens term is 0, so that wheel is left
        // alone because it already shows 0.
        for (int i = 0; i < wheelXforms.Length; i++)
        {
            int val = (count % dividend) - (count % (dividend / 10));
            if (val != 0)
            {
                ResetWheel(i);
            }

            dividend *= 10;
        }

        count = 0;
        numOfButtonPresses = 0;
    }

    private void Update()
    {
        if (mode == WidgetMode.Unrevealed)
        {
            return;
        }

        
        // Button releases are counted only while the spinner is active, and each threshold is
        // checked for an exact equality, so each achievement call fires on one specific release.
        if (spinnerIsActive && Game.instance.Input.IsAcceptButtonUp)
        {
            numOfButtonPresses++;
            Game.instance.OnButtonPress();

            if (numOfButtonPresses == 276 && (Time.time - fastestInTheWildStartTime) <= 60f)
            {
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_FASTEST_IN_THE_WEST);
            }

            if (numOfButtonPresses == 277)
            {
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_DONT_BE_DISTRACTED);
            }
        }

        // The spinner ends on the first frame the accept button is no longer down; animator speed
        // returns to 1 so the button animation can finish.
        spinnerIsActive &= Game.instance.Input.IsAcceptButtonDown;
        if (!spinnerIsActive)
        {
            animator.speed = 1;
            return;
        }

        //Pause animation after a constant time
        var currentAnimTime = animator.GetTime();
        var pauseAnimTime = 0.08f;
        // Freezing the animator holds the button in its pressed pose for as long as the hold
        // lasts.
        if (currentAnimTime > pauseAnimTime)
        {
            animator.speed = 0;
        }

        // Subtracting at most the remaining time clamps the timer at 0 so it never goes negative.
        speedStateTimer -= Mathf.Min(speedStateTimer, Time.deltaTime);
        if (speedStateTimer <= 0f)
        {
            AdvanceSpeedState();
        }

        spinnerTimer -= Mathf.Min(spinnerTimer, Time.deltaTime);
        if (spinnerTimer > 0)
        {
            return;
        }

        // Reads the speed index after any advance made this frame, so a new stage takes effect on
        // this very step.
        spinnerTimer = 1f / speedDefinitions[speedSettingIdx].NumbersPerSecond;

        float animationTime = baseAnimationTime / speedDefinitions[speedSettingIdx].AnimatorSpeed;

        ++count;

        int ones = count % 10;
        IncrementWheel(0, animationTime, ones * 36);

        if (ones == 0)
        {
            int tens = (count % 100) / 10;
            IncrementWheel(1, animationTime, tens * 36);

            if (tens == 0)
            {
                int hundos = count / 100;
                IncrementWheel(2, animationTime, hundos * 36);
            }
        }

    }

    /// <summary>
    /// Zeroes the state, disables every child collider so neither button responds, and returns all
    /// wheels to 0; OnRevealBegin turns the colliders back on.
    /// </summary>
    protected override void OnRestartBegin()
    {
        count = 0;
        numOfButtonPresses = 0;

        var colliders = GetComponentsInChildren<Collider>();
        foreach(var collider in colliders)
        {
            collider.enabled = false;
        }

        for(int i = 0; i < wheelXforms.Length; ++i)
        {
            ResetWheel(i);
        }
    }

    private void IncrementWheel(int index, float animationTime, float goalAngle)
    {
        audioSource.clip = greyAudioClip;
        audioSource.Play();

        var wheelXform = wheelXforms[index];
        // Killing the running tween first keeps fast repeated steps from stacking rotations on the
        // same wheel.
        wheelXform.DOKill();
        Vector3 goalRotation = new Vector3(0, 0, goalAngle);
        wheelXform.transform.DOLocalRotate(goalRotation, animationTime, RotateMode.Fast);
    }

    private void ResetWheel(int index)
    {
        var wheelXform = wheelXforms[index];
        wheelXform.DOKill();
        wheelXform.transform.DOLocalRotate(Vector3.zero, baseAnimationTime, RotateMode.Fast);
    }

    /// <summary>
    /// Submits a fixed value straight to Game, skipping the wheels and count.
    /// </summary>
    public void CheatTwoSevenSix()
    {
        Game.instance.OnCounterSubmit(276);
    }
    public void CheatSixSixSix()
    {
        Game.instance.OnCounterSubmit(666);
    }
}
