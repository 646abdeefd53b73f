/*
 * Sets the named trigger on this object's Animator whenever called.
 */
using UnityEngine;

public class ArmController : MonoBehaviour
{
    public void TriggerStep(string step)
    {
        GetComponent<Animator>().SetTrigger(step);
    }
}
