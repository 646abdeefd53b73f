/*
 * Flips each listed object's active state on Toggle, and OnRestartEnd restores the states captured
 * at Start.
 */
using UnityEngine;

namespace Puzzles
{
    public class Toggler : MonoBehaviour
    {
        public GameObject[] objects;
        private bool[] startStates;

        void Start()
        {
            // Captured once, so any states set before Start count as the starting ones.
            startStates = System.Array.ConvertAll(objects, o => o.activeSelf);
        }

        public void Toggle()
        {
            foreach (var o in objects) o.SetActive(!o.activeSelf);
        }

        public void OnRestartEnd()
        {
            for (int i = 0; i < objects.Length; i++) objects[i].SetActive(startStates[i]);
        }
    }
}
