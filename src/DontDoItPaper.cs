/*
 * Paper that reacts to three uses: the second removes the tape, and the third runs the default use
 * effects and turns off the black-light clue renderers. A restart before all three uses resets it
 * on the spot and reports false instead of going through the base restart.
 */
using UnityEngine;

public class DontDoItPaper : Widget
{
    [SerializeField] private GameObject tapeObject;
    [SerializeField] private MeshRenderer[] blackLightClues;

    private int clickCount;

    public override bool CanBeUsedByHeld(UseContext context)
    {
        return false;
    }

    public override bool CanUse(UseContext context)
    {
        // After the third use it no longer responds.
        return clickCount < 3;
    }

    public override void Use(UseContext context)
    {
        ++clickCount;
        if (clickCount == 2)
        {
            tapeObject.SetActive(false);
        }
        else if (clickCount == 3)
        {
            DefaultUseEffects();
            foreach (var ren in blackLightClues)
            {
                ren.enabled = false;
            }
        }
    }

    public override bool OnRestartScene()
    {
        if (clickCount >= 3)
        {
            return base.OnRestartScene();
        }

        // An unfinished paper resets at once and does not go through the base restart path.
        ResetValues();
        return false;
    }

    protected override void OnRestartEnd()
    {
        ResetValues();
    }

    private void ResetValues()
    {
        clickCount = 0;
        tapeObject.SetActive(true);
        foreach (var ren in blackLightClues)
        {
            ren.enabled = true;
        }
    }
}
