/*
 * Plays random one-shot sounds from random spots around where the object started. A coroutine,
 * begun in Start when playOnAwake is set, moves the object within radius and picks pitch, clip and
 * volume. It plays the sound, then waits a random frequencyMin to frequencyMax seconds before
 * repeating.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomSoundFXEmitter : MonoBehaviour
{
    [SerializeField]
    private float frequencyMin;

    [SerializeField]
    private float frequencyMax;

    [SerializeField]
    private float pitchMin = 1f;

    [SerializeField]
    private float pitchMax = 1f;

    [SerializeField]
    private float radius;

    [SerializeField]
    private AudioClip[] audioClips;

    [SerializeField]
    private float volumeMin = 1f;
    [SerializeField]
    private float volumeMax = 1f;

    private AudioSource audioSource;
    private Vector3 startPosition;

    [SerializeField]
    private bool playOnAwake = true;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;

        startPosition = transform.position;

        // A zero minimum falls back to the clip length, so a 2.5 s clip gives at least 2.5 s
        // between plays.
        if (frequencyMin == 0)
        {
            frequencyMin = audioSource.clip.length;
        }

        // Raise the maximum to the minimum so waits never fall below frequencyMin.
        if (frequencyMax < frequencyMin)
        {
            frequencyMax = frequencyMin;
        }

        if (playOnAwake)
        {
            StartCoroutine(PlaySoundEffect());
        }
    }

    private IEnumerator PlaySoundEffect()
    {
        while (true)
        {
            //Move the emitter to a random spot within an area around our resting position
            transform.position = startPosition + Random.insideUnitSphere * radius;
			audioSource.pitch = Random.Range(pitchMin, pitchMax);
            if (audioSource.gameObject.activeInHierarchy) {
				AudioClip clipToPlay;
				if (this.audioClips == null || this.audioClips.Length == 0) {
                    clipToPlay = audioSource.clip;
                } else {
                    // Integer Random.Range excludes its upper bound, so indices 0 through Length-1
                    // can be chosen.
                    clipToPlay = this.audioClips[Random.Range(0, audioClips.Length)];
                }
				audioSource.PlayOneShot(clipToPlay, Random.Range(volumeMin, volumeMax));
            }
            yield return new WaitForSeconds(Random.Range(frequencyMin, frequencyMax));
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Drawn around the current position, which moves during play, not around startPosition.
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

}
