/*
 * A slot for thrown items that hands out its drop locations in turn and starts the LitterBug
 * ending when the last one is used.
 */
using UnityEngine;
using System;

public class TrashCan : SlotForHoldable
{
    [SerializeField]
    private Transform[] thrownAwayLocations;
    private int thrownAwayIndex = 0;

    public override Type GetOverrideType()
    {
        return typeof(Paperball);
    }

    public override bool OnRestartScene()
    {
        thrownAwayIndex = 0;
        return false;
    }

    public override Transform GetSlotPosition(Holdable holdable)
    {
        // With five locations, the fifth item lands on the last spot and triggers the ending; a
        // scene restart sets the index back to zero.
        Transform result = thrownAwayLocations[thrownAwayIndex];
        thrownAwayIndex++;
        if (thrownAwayIndex == thrownAwayLocations.Length)
        {
            Game.instance.SetModeEnding(Ending.LitterBug);
        }
        return result;
    }
}
