/*
 * Links a scene light to an Ending.
 */
using UnityEngine;

public class EndingLight : MonoBehaviour
{
    public Ending ending;
}
