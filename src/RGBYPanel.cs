/*
 * Declares a keypad widget type that inherits all behavior, adding no members.
 */
using UnityEngine;

public class RGBYPanel : KeypadWidget
{
}
