/*
 * Keypad widget type with no behavior beyond what KeypadWidget provides.
 */
using UnityEngine;

public class PianoKeypad : KeypadWidget
{
}
