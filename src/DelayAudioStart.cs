/*
 * Stops an AudioSource from playing on awake and starts it after a random delay instead. If the
 * same object has a RandomLoopingAudioSource, that component is played in its place.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class DelayAudioStart : MonoBehaviour {
    [SerializeField] float Delay;
    [SerializeField] float Randomness;
    AudioSource audioSource;
	// Use this for initialization
	void Awake () {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.Stop();
        StartCoroutine(OnStartAudio());
	}

    IEnumerator OnStartAudio() {
        // Example: a Delay of 2 and a Randomness of 1 give a wait of 2 to 3 seconds.
        yield return new WaitForSeconds(Random.Range(Delay, Delay + Randomness));
        if (GetComponent<RandomLoopingAudioSource>()) {
            GetComponent<RandomLoopingAudioSource>().Play();
        } else {
            audioSource.Play();
        }
    }
}
