/*
 * Replays the AudioSource's clip with a random gap. Looping is turned off so the coroutine alone
 * paces repeats: each cycle waits the clip length plus a random extra, then plays once.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomLoopingAudioSource : MonoBehaviour
{
    [SerializeField]
    private float minRandomness;

    [SerializeField]
    private float maxRandomness;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = false;

        if (audioSource.playOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        StartCoroutine(OnStartAudio());
    }

    public IEnumerator OnStartAudio()
    {
        while (true)
        {
            var nextPlay = audioSource.clip.length + Random.Range(minRandomness, maxRandomness);
            yield return new WaitForSeconds(nextPlay);

            audioSource.Play();
        }
    }

    /// <summary>
    /// Without immediately, the sound already playing finishes, but no further repeats start.
    /// </summary>
    public void Stop(bool immediately = false)
    {
        if (immediately)
        {
            audioSource.Stop();
        }

        StopAllCoroutines();
    }
}
