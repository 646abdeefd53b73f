/*
 * Keypad widget type that adds nothing to KeypadWidget's own behavior.
 */
using UnityEngine;

public class RomanNumeralsPanel : KeypadWidget
{
}
