using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The time machine keypad
/// </summary>
public class TimeMachineKeypad : KeypadWidget
{
    [SerializeField] private Text timeText;

    private System.Action textAnimationCallback;

    protected override void OnRevealBegin()
    {
        base.GetComponentInChildren<FloppyDiskReader>().Reveal();
    }

    protected override void OnRestartEnd()
    {
        timeText.text = " 08: 12: 1984";
    }

    /// <summary>
    /// Starts text effect that triggers after pulling the lever to go back in time
    /// </summary>
    public void BackwardsTimeAnimation(System.Action finishCallback)
    {
        textAnimationCallback = finishCallback;
        StartCoroutine(DoBackwardsTimeAnimation());
    }

    /// <summary>
    /// Blanks each character in turn, then replaces it with the matching character of the final time.
    /// </summary>
    public IEnumerator DoBackwardsTimeAnimation()
    {
        string finalStr = "-99: 99: 9999";
        string currStr = timeText.text;
        float switchTime = 0.03f;

        for (int i = 0; i < finalStr.Length; ++i)
        {
            currStr = currStr.Remove(i, 1);
            currStr = currStr.Insert(i, " ");
            timeText.text = currStr;
            yield return new WaitForSeconds(switchTime);
            currStr = currStr.Remove(i, 1);
            currStr = currStr.Insert(i, finalStr[i].ToString());
            timeText.text = currStr;
            yield return new WaitForSeconds(switchTime);
        }
        if (textAnimationCallback != null)
        {
            textAnimationCallback();
        }
    }

    /// <summary>
    /// Starts the text effect that trigger after the player activates the time machine
    /// </summary>
    public void ForwardsTimeAnimation(System.Action finishCallback)
    {
        textAnimationCallback = finishCallback;
        StartCoroutine(DoForwardsTimeAnimation());
    }

    /// <summary>
    /// Flashes the text. Text will disappear for a bit, then reappear with new numbers.
    /// </summary>
    public IEnumerator DoForwardsTimeAnimation()
    {
        float toggleTime = 0.1f;
        int blinks = 2;

        // blink out
        for (int i = 0; i < blinks; ++i)
        {
            timeText.gameObject.SetActive(false);
            yield return new WaitForSeconds(toggleTime);
            timeText.gameObject.SetActive(true);
            yield return new WaitForSeconds(toggleTime);
        }

        timeText.text = " 24: 10: 2077";

        // blink in
        for (int i = 0; i < blinks; ++i)
        {
            timeText.gameObject.SetActive(false);
            yield return new WaitForSeconds(toggleTime);
            timeText.gameObject.SetActive(true);
            yield return new WaitForSeconds(toggleTime);
        }

        if (textAnimationCallback != null)
        {
            textAnimationCallback();
        }
    }
}
