/*
 * Runs a lights-out style puzzle on a three-by-five button grid. Each press flips the pressed
 * button and its four orthogonal neighbours, and when every cell is on, the game switches to the
 * earthquake ending. Extra seven-by-seven edge buttons are shown during the reveal, hidden once
 * the reveal animation ends, and shown again at restart.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThreeByFiveKeypad : MatrixKeypad<ThreeByFiveKeypadButton>
{
    private sbyte[] pattern;
    private List<MatrixKeypadButton> edgeButtons = new List<MatrixKeypadButton>();
    private int buttonPressesCount = 0;

    protected override void Start()
    {
        base.Start();

        pattern = buttons.ParsePattern(new string[] {
            "1 1 1 1 1",
            "1 1 1 1 1",
            "1 1 1 1 1"
        });

        // Edge buttons are the SevenBySevenKeypadButton children that don't also carry a
        // ThreeByFiveKeypadButton, so grid cells are not collected twice.
        SevenBySevenKeypadButton[] edges = GetComponentsInChildren<SevenBySevenKeypadButton>();
        foreach (SevenBySevenKeypadButton button in edges)
        {
            if (button.GetComponent<ThreeByFiveKeypadButton>() == null)
            {
                edgeButtons.Add(button);
            }
        }
    }

    protected override void OnRevealBegin()
    {
        buttons.Reveal();

        foreach (MatrixKeypadButton button in edgeButtons)
        {
            button.Reveal();
            button.gameObject.SetActive(true);
        }
    }

    protected override void OnRevealEnd()
    {
        base.OnRevealEnd();
        // Counting restarts at each reveal, so the achievement measures presses made since the
        // grid became usable.
        buttonPressesCount = 0;

        // The callback hides the edge buttons only after the second reveal animation finishes.
        TriggerAnimation("Reveal 3x5 2", "Reveal 3x5_1", null, () => {
            foreach (MatrixKeypadButton button in edgeButtons)
            {
                button.OnRestartScene();
                button.gameObject.SetActive(false);
            }
        });
    }

    internal override void OnButtonUsed(MatrixKeypadButton button)
    {
        buttonPressesCount++;
        PlayActivateSound();
        buttons.Toggle(button);

        IntVector2 xy = button.coordinates;
        buttons.Toggle(xy + IntVector2.NegX);
        buttons.Toggle(xy + IntVector2.PosX);
        buttons.Toggle(xy + IntVector2.NegY);
        buttons.Toggle(xy + IntVector2.PosY);

        if (Util.AreArraysEqual(buttons.values, pattern))
        {
            // Reaching the pattern in exactly six presses also unlocks an achievement.
            if (buttonPressesCount == 6)
            {
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_3x5x6);
            }

            Game.instance.SetModeEnding(Ending.Earthquake);
        }
    }

    protected override void OnRestartBegin()
    {
        base.OnRestartBegin();

        foreach (MatrixKeypadButton button in edgeButtons)
        {
            button.Reveal();
            button.gameObject.SetActive(true);
        }
    }

    public override string GetRestartState()
    {
        return "Reset 3x5";
    }

    protected override string GetRevealState()
    {
        return "Reveal 3x5";
    }

    protected override string GetRevealTrigger()
    {
        return "Reveal 3x5";
    }
}
