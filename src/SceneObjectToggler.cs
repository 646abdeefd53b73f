/*
 * Hides and restores scene renderers while keeping the main console visible. Start collects
 * renderers under MainConsole-tagged objects plus the Crosshair3D renderer, renderers under
 * HappyDemonSwap-tagged objects, and every RandomBlink object. HideScene disables each enabled
 * renderer outside the console list, records it in cachedRenderers and deactivates the blinking
 * lights; RestoreScene re-enables the recorded renderers and reactivates the lights. The
 * happy-demon renderers are toggled on their own, apart from the cache. Start must run before
 * these calls, or the lists stay empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneObjectToggler : MonoBehaviour
{
    private List<Renderer> consoleRenderers = new List<Renderer>(); // Renderers for the main console
    private List<Renderer> cachedRenderers = new List<Renderer>();
    private List<Renderer> happyDemonObjects = new List<Renderer>();
    private List<Text> cachedText = new List<Text>();
    private List<GameObject> blinkingLights = new List<GameObject>();

    // Find all renderers with the main console tag and cache them.
    public void Start()
    {
        GameObject[] tempConsole = GameObject.FindGameObjectsWithTag("MainConsole");

        foreach (GameObject temp in tempConsole)
        {
            Renderer[] renderers = temp.GetComponentsInChildren<Renderer>();
            consoleRenderers.AddRange(renderers);
        }

        GameObject[] tempHappyDemon = GameObject.FindGameObjectsWithTag("HappyDemonSwap");

        foreach (GameObject temp in tempHappyDemon)
        {
            Renderer[] renderers = temp.GetComponentsInChildren<Renderer>();
            happyDemonObjects.AddRange(renderers);
        }

        Crosshair3D ch = FindObjectOfType<Crosshair3D>();
        // Adding the crosshair's renderer to the console list keeps it visible through HideScene.
        consoleRenderers.Add(ch.gameObject.GetComponent<Renderer>());

        RandomBlink[] tempBlink = FindObjectsOfType<RandomBlink>();
        foreach (RandomBlink rb in tempBlink)
        {
            blinkingLights.Add(rb.gameObject);
        }
    }

    // Re-appear everything.
    public void RestoreScene()
    {
        foreach (Renderer rend in cachedRenderers)
        {
            rend.enabled = true;
        }
        // Clearing stops renderers hidden in one HideScene from piling up with those of a later
        // one.
        cachedRenderers.Clear();

        foreach (Text txt in cachedText)
        {
            txt.enabled = true;
        }

        foreach (GameObject obj in blinkingLights)
        {
            obj.SetActive(true);
        }
    }

    // Hide everything that's not restricted to the cache
    public void HideScene()
    {
        Renderer[] rends = FindObjectsOfType<Renderer>();
        TurnOffAndCacheRenderers(rends);
    }

    public void HideHappyDemonRenderers()
    {
        foreach ( Renderer rend in happyDemonObjects)
        {
            rend.enabled = false;
            
        }
    }

    public void RestoreHappyDemonRenderers()
    {
        foreach (Renderer rend in happyDemonObjects)
        {
            rend.enabled = true;

        }
    }

    // Turn off everything and store it, unless it's restricted to the console cache.
    private void TurnOffAndCacheRenderers(Renderer[] renderers)
    {
        foreach (Renderer rend in renderers)
        {
            // Skipping renderers already disabled means RestoreScene will not switch on ones that
            // were off before hiding.
            if (rend.enabled == true && !consoleRenderers.Contains(rend))
            {
                rend.enabled = false;
                cachedRenderers.Add(rend);
            }
        }

        foreach (GameObject obj in blinkingLights)
        {
            obj.SetActive(false);
        }
    }
}
