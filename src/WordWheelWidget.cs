/*
 * A ten-position wheel that steps forward one position on each use, turning 36 degrees about local
 * x from its starting angles, and that can reveal a linked key widget.
 */
using UnityEngine;
using DG.Tweening;

public class WordWheelWidget : Widget
{
    public int index;
    public bool canSpin = true;
    [SerializeField] private Widget key;
    private Vector3 startAngles;

    protected override void Start()
    {
        base.Start();
        startAngles = transform.localEulerAngles;
    }

    public override bool CanUse(UseContext context)
    {
        return canSpin;
    }

    public override void Use(UseContext context)
    {
        PlayActivateSound();
        Turn((index + 1) % 10);
    }

    public void RevealKey()
    {
        key.Reveal();
    }

    public void OnKeypadClosed()
    {
        Turn(0);
        canSpin = true;
        mode = WidgetMode.Unrevealed;
    }

    private void Turn(int newIndex)
    {
        index = newIndex;
        // The angle is measured from startAngles, so index 3 targets start plus 108 degrees
        // whatever earlier turns did.
        transform.DOLocalRotate(startAngles + Vector3.right * (36f * index), 0.2f);
    }
}
