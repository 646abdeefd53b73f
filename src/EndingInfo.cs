/*
 * Serializable record for a single ending: unlock flag, music, poster mesh and prefab, plus scene
 * links assigned internally. BeginShowcase sets up a PosterShowcase from the poster and turns it
 * on; EndShowcase puts the poster back on the wall, turns the light on and destroys the temporary
 * material. InitFlair shows or hides the poster and light to match isUnlocked.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class EndingInfo
{
    public bool isUnlocked;
    public float MusicVolume = 1.0f;
    public AudioClip music;
    public Mesh posterMesh;
    public BaseEnding prefab;
    internal Ending ending;
    internal EndingPoster poster;
    internal Renderer light;
    private Material tempShowcaseMaterial;

    public void BeginShowcase(PosterShowcase posterShowcase)
    {
        // Cleared on every call so the showcase never keeps reward params from an earlier poster.
        posterShowcase.targetHeldParams = null; // needed for done process to reset
        if (poster)
        {
            poster.ShowGhost();

            var shaderName = poster.gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].shader.name;
            // Copies the poster's first shared material so the shader change below does not touch
            // the shared asset. Shader.Find looks for a variant named after the original plus
            // "BlendedLight", and the light amount is set only if that variant is found.
            tempShowcaseMaterial = new Material(poster.gameObject.GetComponent<MeshRenderer>().sharedMaterials[0]);
            var tempShowcaseShader = Shader.Find(shaderName + "BlendedLight");
            if (tempShowcaseShader != null)
            {
                tempShowcaseMaterial.shader = tempShowcaseShader;
                tempShowcaseMaterial.SetFloat("_LightAmount", 0.5f);
            }
            else
            {
                Debug.LogWarning("Tried to load a shader for ending showcase but couldn't find it- " +
                                 "make sure the variant exists and is included with the build!! " + shaderName + "BlendedLight");
            }

            posterShowcase.meshRenderer.material = tempShowcaseMaterial;

            posterShowcase.targetRotation = poster.transform.rotation;

            PosterRewardParams rewardParams = poster.GetComponent<PosterRewardParams>();
            if (rewardParams)
            {
                posterShowcase.targetHeldParams = rewardParams;
            }
        }
        // The mesh is set even without a poster; scale and rotation are copied only when a poster
        // exists.
        posterShowcase.meshFilter.sharedMesh = posterMesh;
        if (poster)
        {
            posterShowcase.meshFilter.transform.localScale = poster.transform.localScale;
        }
        posterShowcase.gameObject.SetActive(true);
    }

    public void EndShowcase(PosterShowcase posterShowcase)
    {
        if (poster)
        {
            poster.ShowOnWall();
        }

        posterShowcase.gameObject.SetActive(false);
        posterShowcase.meshFilter.mesh = null;
        if (light)
        {
            // The light is switched to the on material whether or not the ending was unlocked
            // before.
            light.sharedMaterial = Game.instance.endingLightOnMaterial;
        }
        if (tempShowcaseMaterial)
        {
            // Destroys the material copy made in BeginShowcase.
            Object.Destroy(tempShowcaseMaterial);
        }
    }

    public void InitFlair()
    {
        if (poster)
        {
            if (isUnlocked)
            {
                poster.ShowOnWall();
            }
            else
            {
                poster.Hide();
            }
        }

        if (light)
        {
            light.sharedMaterial = isUnlocked ? Game.instance.endingLightOnMaterial : Game.instance.endingLightOffMaterial;
        }
    }
}
