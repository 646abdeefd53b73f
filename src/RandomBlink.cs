/*
 * Blinks the object's renderer at random intervals. A coroutine, restarted on each enable, waits
 * DelayStart plus up to two random seconds. It then flips visibility every RandomMin to RandomMax
 * seconds, divided by BlinkSpeedScale.
 */
using System.Collections;
using UnityEngine;

public class RandomBlink : MonoBehaviour
{
    [SerializeField]
    private float DelayStart;

    [SerializeField]
    private float RandomMin;

    [SerializeField]
    private float RandomMax;

    private float blinkSpeedScale = 1f;

	public float BlinkSpeedScale
	{
        get { return blinkSpeedScale; }
        set
        {
            // Stored as an absolute value so the divided interval never turns negative.
            blinkSpeedScale = Mathf.Abs(value);
        }
	}

    public Renderer MeshRenderer
    {
        get;
        private set;
    }

    private void Start()
    {
        MeshRenderer = GetComponent<Renderer>();
    }

    private void OnEnable()
    {
        StopAllCoroutines();

        // Each re-enable starts visible; on the first enable Start has not run yet, so this is
        // still null.
        if (MeshRenderer != null)
        {
            MeshRenderer.enabled = true;
        }

        StartCoroutine(OnTick());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator OnTick()
    {
        yield return new WaitForSeconds(DelayStart + Random.Range(0.0f, 2.0f));

        while (true)
        {
            var seconds = Random.Range(RandomMin, RandomMax);

            // A scale of zero skips the toggle and keeps the undivided interval, which freezes
            // visibility without dividing by zero.
            if (BlinkSpeedScale != 0f)
            {
                MeshRenderer.enabled = !MeshRenderer.enabled;
                seconds /= BlinkSpeedScale;
            }
          
            yield return new WaitForSeconds(seconds);
        }
    }
}
