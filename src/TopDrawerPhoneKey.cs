/*
 * One phone key that forwards presses to its TopDrawer and plays a short DOTween press animation.
 */
using UnityEngine;
using DG.Tweening;

public class TopDrawerPhoneKey : TargetForHoldable
{
    internal TopDrawer drawer;
    internal char digit;

    private Sequence currentTween;
    private Vector3 restPosition;
    private const float BUTTON_DEPRESS_AMOUNT = 0.5f;
    private const float BUTTON_DEPRESS_DURATION = 0.15f;

    void Awake()
    {
        // The digit is the last character of the object name, so an object named "Key7" dials '7'.
        digit = name[name.Length - 1];
    }
    void Start()
    {
        restPosition = transform.localPosition;
    }

    public override bool OnRestartScene()
    {
        if (currentTween != null)
            currentTween.Kill();
        transform.localPosition = restPosition;
        return false;
    }

    public override void Use(UseContext context)
    {
        drawer.OnPhoneKey(this);
        if (currentTween != null)
            currentTween.Kill();

        // Any running press is killed and the key snapped to rest first, so fast repeats always
        // start from restPosition; the down and up moves take 0.15 s each, 0.3 s in total.
        currentTween = DOTween.Sequence();

        transform.localPosition = restPosition;
        currentTween.Append(transform.DOLocalMove(Vector3.down * BUTTON_DEPRESS_AMOUNT + restPosition, BUTTON_DEPRESS_DURATION));
        currentTween.Append(transform.DOLocalMove(restPosition, BUTTON_DEPRESS_DURATION));
        currentTween.OnComplete(() => { currentTween = null; });

        currentTween.Play();
        Game.instance.OnButtonPress();
        Game.instance.OnPerfectionistButtonPress();
    }

    public override bool CanUse(UseContext context)
    {
        return true;
    }
    public override bool CanBeUsedByHeld(UseContext context)
    {
        // Keys respond to a held receiver as well as to an empty hand.
        return context.held is Receiver;
    }
}
