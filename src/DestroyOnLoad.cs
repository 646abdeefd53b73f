using UnityEngine;

public class DestroyOnLoad : MonoBehaviour {
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake() {
        DestroyImmediate(this.gameObject);
    }
}
