/*
 * Treats any touch as the accept button and watches for a long Escape press; Update computes the
 * new-press edge once per frame from the previous frame's touch state.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public float longPressTime = 1f;
    public event Action OnLongPausePress;

    private float backHeldTime;
    private bool wasDown;

    public bool IsAcceptButtonDown => Input.touchCount > 0;

    public bool IsAcceptButtonUp => Input.touchCount == 0;

    // true on the frame a touch comes down
    public bool IsNewAcceptButtonDown { get; private set; }

    public bool IsNewAcceptButtonUp
    {
        get
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                TouchPhase phase = Input.GetTouch(i).phase;
                if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
                    return true;
            }
            return false;
        }
    }

    private void Update()
    {
        IsNewAcceptButtonDown = IsAcceptButtonDown && !wasDown;
        wasDown = IsAcceptButtonDown;

        // Unscaled time keeps counting while paused; with longPressTime 1 the event fires once, on
        // the frame the held time first reaches 1, and release resets it to 0.
        float held = Input.GetKey(KeyCode.Escape) ? backHeldTime + Time.unscaledDeltaTime : 0f;
        if (backHeldTime < longPressTime && held >= longPressTime)
            OnLongPausePress?.Invoke();
        backHeldTime = held;
    }
}
