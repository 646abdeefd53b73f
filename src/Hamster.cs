/*
 * Drives the hamster's animator with triggers. Start and Restart reactivate the object and fire
 * Run or Idle according to spawnBehavior. Escape fires its trigger, starts a chain of random
 * squeaks after 1.5s, and deactivates the object after 3.5s.
 */
using UnityEngine;
using System.Collections;

public class Hamster : MonoBehaviour {
    [SerializeField] Behavior spawnBehavior;
    Animator animator;
    AudioSource audioSource;
    [SerializeField] AudioClip[] squeaks;

    public enum Behavior
    {
        Run,
        Idle
    }
    // Use this for initialization
    void Start () {
        audioSource = GetComponentInChildren<AudioSource>();
        animator = GetComponentInChildren<Animator>();
        Restart();
    }

    public void Restart()
    {
        // Reactivating lets Restart bring the hamster back after HideMe has deactivated it.
        this.gameObject.SetActive(true);
        if (spawnBehavior == Behavior.Run) {
            animator.SetTrigger("Run");
        } else {
            animator.SetTrigger("Idle");
        }
    }

    public void Escape()
    {
        animator.SetTrigger("Escape");
        StartCoroutine(Squeak(10));
        StartCoroutine(HideMe());
    }

    IEnumerator Squeak(int amount) {
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < amount; i++) {
            audioSource.clip = squeaks[Random.Range(0, squeaks.Length)];
            audioSource.Play();
            // Waiting for the clip's length plays the squeaks one after another without overlap.
            yield return new WaitForSeconds(audioSource.clip.length);
        }
    }

    public void Run()
    {
        animator.SetTrigger("Run");
    }

    IEnumerator HideMe()
    {
        yield return new WaitForSeconds(3.5f);
        // Deactivating the object also stops its running coroutines, so squeaks play for only
        // about 2 seconds of the ten requested.
        this.gameObject.SetActive(false);
    }

}
