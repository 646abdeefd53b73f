/*
 * Types a string out one character at a time into several Text components at once, with an
 * optional delay before and after. OnEnable arms the start delay and Update counts it down. Update
 * then appends one character per letter interval, and once the end delay has run out it fires
 * OnCrawlComplete and disables itself; OnDisable stops the looping sound. CrawlText restarts the
 * crawl with new text, and ForceComplete skips straight to the end.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to play the crawling text animations on the title screen.
/// </summary>
public class TextCrawler : MonoBehaviour
{
    [SerializeField] private float startDelay;
    [SerializeField] private float endDelay;
    [SerializeField] private string text = string.Empty;
    [SerializeField]
    [Tooltip("The amount of time the animation should take to complete")]
    private float letterDisplayDuration = 0;
    [SerializeField] private Text[] textObjects;
    [SerializeField]
    [Tooltip("A modifier that will randomly adjust how long individual letters appear")]
    private float variancePercentage;
    [SerializeField] private AudioSource loopingTextSound;
    private float delayTimer;
    private float letterTimer;
    private int letterIdx;

    /// <summary>
    /// Called when the title text animation has completed
    /// </summary>
    public System.Action OnCrawlComplete;

    /// <summary>
    /// True only after every character is shown and the end delay has elapsed.
    /// </summary>
    public bool IsComplete
    {
        get
        {
            return letterIdx >= text.Length && delayTimer <= 0;
        }
    }

    private void Awake()
    {
        letterIdx = 0;
        foreach (Text txt in textObjects)
        {
            txt.text = string.Empty;
        }
    }

    private void Start()
    {
        if (loopingTextSound == null)
        {
            loopingTextSound = GetComponent<AudioSource>();
        }
    }

    private void OnEnable()
    {
        if (loopingTextSound != null)
        {
            loopingTextSound.loop = true;
        }

        delayTimer = startDelay;
    }

    /// <summary>
    /// Forces the animation to complete immediately.
    /// </summary>
    public void ForceComplete()
    {
        if (IsComplete)
        {
            return;
        }

        foreach (Text txt in textObjects)
        {
            txt.text = text;
        }

        if (OnCrawlComplete != null)
        {
            OnCrawlComplete();
        }

        // Zeroing the delay and moving the index to the end makes IsComplete true, so a second
        // call returns early, and disabling keeps Update from firing the callback again.
        delayTimer = 0;
        letterIdx = text.Length;
        enabled = false;
    }

    private void Update()
    {
        if (delayTimer > 0)
        {
            // Clamping the subtraction keeps the timer from going negative, so it lands exactly on
            // zero.
            delayTimer -= Mathf.Min(Time.deltaTime, delayTimer);
            return;
        }

        // This check comes before the division below, so an empty string completes without
        // dividing by zero.
        if (letterIdx >= text.Length)
        {
            if (OnCrawlComplete != null)
            {
                OnCrawlComplete();
            }

            enabled = false;
            return;
        }

        letterTimer -= Mathf.Min(Time.deltaTime, letterTimer);
        if (letterTimer > 0)
        {
            return;
        }

        if (loopingTextSound != null && letterIdx == 0 && !loopingTextSound.isPlaying)
        {
            loopingTextSound.Play();
        }

        // Each letter gets an equal share of the total duration; for example, 2 seconds over 10
        // characters gives 0.2 seconds per letter.
        letterTimer = letterDisplayDuration / text.Length;

        if (variancePercentage > 0)
        {
            // With variancePercentage 0.25, a 0.2 second interval becomes anything between 0.15
            // and 0.25 seconds.
            letterTimer *= UnityEngine.Random.Range(1f - variancePercentage, 1f + variancePercentage);
        }

        foreach (Text txt in textObjects)
        {
            txt.text += text[letterIdx];
        }

        letterIdx ++;
        if (letterIdx >= text.Length)
        {
            // The end delay must pass before IsComplete turns true, and the completion callback
            // fires on a later frame.
            delayTimer = endDelay;
        }
    }

    private void OnDisable()
    {
        if (loopingTextSound != null && loopingTextSound.isPlaying)
        {
            loopingTextSound.Stop();
        }
    }

    /// <summary>
    /// Resets the animation state and starts it crawling a new string of text.
    /// </summary>
    public void CrawlText(string newText, float newDisplayTime)
    {
        text = newText;
        letterDisplayDuration = newDisplayTime;
        letterIdx = 0;
        foreach (Text txt in textObjects)
        {
            txt.text = string.Empty;
        }
        enabled = true;
    }
}
