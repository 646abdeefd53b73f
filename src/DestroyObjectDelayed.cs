/*
 * Destroys its game object delay seconds after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyObjectDelayed : MonoBehaviour {
    [SerializeField] float delay;
    void Start() {
        StartCoroutine(DoIt());
    }

    IEnumerator DoIt() {
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }

}
