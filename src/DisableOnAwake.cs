/*
 * Deactivates its game object as soon as it wakes.
 */
using UnityEngine;

public class DisableOnAwake : MonoBehaviour {
    void Awake() {
        this.gameObject.SetActive(false);
    }
}
