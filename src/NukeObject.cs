/*
 * Base scene object: it cannot be used, and by default it reports nothing on restart.
 */
using UnityEngine;

public class NukeObject : MonoBehaviour
{
    public virtual bool CanUse(UseContext context) => false;

    public virtual void Use(UseContext context) { }

    public virtual bool OnRestartScene() => false;
}
