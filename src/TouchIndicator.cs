/*
 * Destroys its own object the first time the game pauses or resumes, listening for that only while
 * enabled.
 */
using UnityEngine;

public class TouchIndicator : MonoBehaviour
{
    void OnEnable()
    {
        Game.instance.OnPauseOrResume += OnPause;
    }

    void OnDisable()
    {
        Game.instance.OnPauseOrResume -= OnPause;
    }

    void OnPause(bool newState)
    {
        Destroy(gameObject);
    }
}
