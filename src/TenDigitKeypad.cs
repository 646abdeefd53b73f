/*
 * Gates the keypad behind a set of word wheels. RevealSpinners shows the wheels and makes the
 * keypad usable, and each use checks the wheel positions. The matching combination reveals a key,
 * stops the wheels and locks the keypad. A restart hides the wheels again.
 */
using UnityEngine;

/// <summary>
/// The numpad keypad
/// </summary>
public class TenDigitKeypad : KeypadWidget
{
    [SerializeField] private AudioClip revealWheelsClip;

    [SerializeField] private WordWheelWidget[] wheelWidgets;

    private bool areWheelsShowing;

    public override bool CanUse(UseContext context)
    {
        return areWheelsShowing;
    }

    protected override void OnRestartBegin()
    {
        foreach (WordWheelWidget wheel in wheelWidgets)
        {
            wheel.OnKeypadClosed();
        }

        areWheelsShowing = false;
    }

    public override string GetRestartState()
    {
        // The restart animation state depends on whether the wheels had been revealed.
        return areWheelsShowing ? "NumPad_Wheel_Reset" : "Reset";
    }

    public override void Use(UseContext context)
    {
        DefaultUseEffects();

        // Only the combination 1, 5, 8 on the first three wheels counts, so at least three wheel
        // widgets must be assigned for this indexing to work.
        if (wheelWidgets[0].index == 1 && wheelWidgets[1].index == 5 && wheelWidgets[2].index == 8)
        {
            wheelWidgets[1].RevealKey();
            foreach (WordWheelWidget wheel in wheelWidgets)
            {
                wheel.canSpin = false;
            }
            mode = WidgetMode.Locked;
        }
    }

    public void RevealSpinners()
    {
        foreach (WordWheelWidget wheel in wheelWidgets)
        {
            wheel.Reveal();
        }

        TriggerAnimation("Wheel Reveal", "NumPad_Wheel_Reveal");
        areWheelsShowing = true;

        audioSource.clip = revealWheelsClip;
        audioSource.Play();
    }
}
