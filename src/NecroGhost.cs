/*
 * Keeps the eyes object hidden from Awake until ShowEyes switches it on.
 */
using UnityEngine;

public class NecroGhost : MonoBehaviour
{
    [SerializeField]
    private GameObject eyes;

    private void Awake()
    {
        eyes.SetActive(false);
    }

    public void ShowEyes()
    {
        eyes.SetActive(true);
    }
}
