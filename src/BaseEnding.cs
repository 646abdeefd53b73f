using UnityEngine;

public class BaseEnding : MonoBehaviour
{
    // seconds until the ending is over, unless a subclass ends it otherwise
    public float duration = 10f;

    protected virtual void Start()
    {
        Invoke(nameof(Complete), duration);
    }

    protected void Complete()
    {
        Game.instance.OnEndingComplete();
    }

    public virtual bool AllowUse(UseContext context)
    {
        return false;
    }
}
