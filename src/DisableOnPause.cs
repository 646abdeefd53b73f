/*
 * Hides its GameObject while the game is paused and restores the earlier active state when play
 * resumes.
 */
using UnityEngine;

public class DisableOnPause : MonoBehaviour
{
    private void Start()
    {
        Game.instance.OnPauseOrResume += HandlePauseState;
    }

    private void OnDestroy()
    {
        Game.instance.OnPauseOrResume -= HandlePauseState;
    }

    private void HandlePauseState(bool newState)
    {
        if (newState == false)
        {
            gameObject.SetActive(cachedState);
        }
        else
        {
            // The state is recorded before hiding, so an object that was already inactive stays
            // inactive after resume.
            cachedState = gameObject.activeSelf;
            gameObject.SetActive(false);
        }
    }

    private bool cachedState;
}
