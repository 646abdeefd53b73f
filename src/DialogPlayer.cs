/*
 * Plays a scripted dialog in which each step plays one clip, may trigger an arm animation and
 * shows a subtitle. On Start it moves its root object to the door position and begins the sequence
 * after initialDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogPlayer : MonoBehaviour
{
    [System.Serializable]
    public class DialogStepData
    {
        public AudioClip audioSequence;
        public string animationTrigger;
        public float postClipDelay;
        public string subtitle;
    }

    public float initialDelay;
    public DialogStepData[] stepData;

    private float totalLength = -1;
    /// <summary>
    /// Computed on first read and cached, with -1 marking "not yet computed"; it adds up every clip
    /// length and post-clip delay but leaves out initialDelay.
    /// </summary>
    public float TotalLength
    {
        get
        {
            if (totalLength < 0)
            {
                totalLength = 0;
                for (int i = 0; i < stepData.Length; ++i)
                {
                    totalLength += stepData[i].audioSequence.length;
                    totalLength += stepData[i].postClipDelay;
                }
            }

            return totalLength;
        }
    }

    private ArmController armController;

    private void Start()
    {
        transform.root.position = Game.instance.door.DoorPos;

        armController = GameObject.FindObjectOfType<ArmController>();
        StartCoroutine(PDTAsequencePlayer());
    }

    IEnumerator PDTAsequencePlayer()
    {
        yield return new WaitForSeconds(initialDelay);

        //Stagger the playtimes for each element so it can play continuously without inefficient audiosource generation.
        int sequenceLength = stepData.Length;
        for (int i = 0; i < sequenceLength; ++i)
        {
            float playtime = stepData[i].audioSequence.length;

            // All steps share one AudioSource, and each wait below is long enough for the previous
            // clip to finish before the next one replaces it.
            GetComponent<AudioSource>().clip = stepData[i].audioSequence;
            GetComponent<AudioSource>().Play();

            if (!string.IsNullOrEmpty(stepData[i].animationTrigger))
            {
                armController.TriggerStep(stepData[i].animationTrigger);
            }

            // The subtitle stays up 0.25 s longer than its clip.
            Game.instance.SetSubtitleText(stepData[i].subtitle, stepData[i].audioSequence.length + 0.25f);

            float waittime = playtime + stepData[i].postClipDelay;
            yield return new WaitForSeconds(waittime);
        }
    }
}
