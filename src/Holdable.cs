/*
 * Lets an item be picked up by a pointer and put down in a slot or back at home, moved with
 * DOTween. Start records the home parent and local pose; PickUp detaches the item and links it to
 * the pointer in HeldIdle mode, and each put-down breaks that link and tweens the item in Revealed
 * mode.
 */
using UnityEngine;
using DG.Tweening;

public class Holdable : Widget
{
    public ToolWidgetParams toolParams;
    public IPointer attachedPointer;
    private Transform homeParent;
    private Vector3 homePosition, homeRotation;

    public bool IsIdle => attachedPointer != null && mode == WidgetMode.HeldIdle;

    protected override void Start()
    {
        base.Start();
        homeParent = transform.parent;
        homePosition = transform.localPosition;
        homeRotation = transform.localEulerAngles;
    }

    public override bool CanUse(UseContext context) => mode == WidgetMode.Revealed;

    public override void Use(UseContext context) => PickUp(context.pointer);

    public virtual bool CanBeUsedOnTarget(UseContext useContext) => IsMySlot(useContext.target);

    public virtual void UseOnTarget(UseContext context) => PutDown(context);

    public override void Reveal()
    {
        base.Reveal();
        OnReveal();
    }

    public void PickUp(IPointer pointer)
    {
        // Stops any put-down tween still running, which would otherwise keep moving the item after
        // pickup.
        transform.DOKill();
        transform.SetParent(null);
        attachedPointer = pointer;
        pointer.AttachedHoldable = this;
        mode = WidgetMode.HeldIdle;
        OnPickUp();
    }

    public void PutDown(UseContext context)
    {
        // Expects a SlotForHoldable target, as the default IsMySlot check ensures; the item lands
        // at the slot position's origin with no rotation.
        var slot = context.target as SlotForHoldable;
        MoveTo(slot.GetSlotPosition(this), Vector3.zero, Vector3.zero, toolParams.held.putDownTweenTime);
        OnPutDown(slot);
    }

    public void PutDown(float time) => MoveTo(homeParent, homePosition, homeRotation, time);

    private void MoveTo(Transform parent, Vector3 position, Vector3 rotation, float time)
    {
        Release();
        // Revealed is set at once, so the item can be picked up again before the tween ends.
        mode = WidgetMode.Revealed;
        transform.DOKill();
        transform.SetParent(parent);
        transform.DOLocalMove(position, time);
        transform.DOLocalRotate(rotation, time);
    }

    private void Release()
    {
        if (attachedPointer == null) return;
        attachedPointer.AttachedHoldable = null;
        attachedPointer = null;
    }

    public bool IsMySlot(NukeObject target)
    {
        var slot = target as SlotForHoldable;
        // A slot with an override type accepts any instance of that type; otherwise only its
        // assigned holdable fits.
        return slot && (slot.GetOverrideType() != null ? slot.GetOverrideType().IsInstanceOfType(this) : slot.holdable == this);
    }

    public override bool OnRestartScene()
    {
        // Unrevealed items are left alone; others snap home without a tween, and false is returned
        // either way, so Game's restart never waits on a holdable.
        if (mode == WidgetMode.Unrevealed) return false;
        Release();
        transform.DOKill();
        transform.SetParent(homeParent);
        transform.localPosition = homePosition;
        transform.localEulerAngles = homeRotation;
        mode = startMode;
        OnRestart();
        return false;
    }

    protected virtual void OnPickUp() { }
    protected virtual void OnPutDown(SlotForHoldable slot) { }
    protected virtual void OnReveal() { }
    protected virtual void OnRestart() { }
}
