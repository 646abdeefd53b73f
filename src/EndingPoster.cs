/*
 * Wall poster for an ending that builds sibling copies of itself in Awake: a pulsing ghost that
 * can act as a tagged slot, and an outline unless it is a trophy. Show and hide methods move it
 * between hidden, ghost and on-wall states.
 */
using UnityEngine;
using DG.Tweening;

public class EndingPoster : MonoBehaviour
{
    public Ending ending;
    public Material ghostMaterial;
    public Material outlineMaterial;
    public bool isTrophy;

    private MeshRenderer ghost;
    private MeshRenderer outline;

    public void Awake()
    {
        // The copies sit slightly offset along world x from the poster, the ghost 0.01 away and
        // the outline 0.02, so they do not overlap it exactly.
        ghost = MakeCopy(ghostMaterial, new Vector3(0.01f, 0f, 0f), "_GHOST");

        if (!isTrophy)
        {
            outline = MakeCopy(outlineMaterial, new Vector3(0.02f, 0f, 0f), "_OUTLINE");
            // The outline hides while the game is paused.
            outline.gameObject.AddComponent<DisableOnPause>();
        }

        ghost.gameObject.SetActive(false);
    }

    private MeshRenderer MakeCopy(Material mat, Vector3 offset, string suffix)
    {
        var copyObject = new GameObject();
        // The copy is a sibling under the same parent with matching rotation and scale, and it
        // shares the poster's mesh.
        copyObject.transform.parent = transform.parent;
        copyObject.transform.position = transform.position + offset;
        copyObject.transform.rotation = transform.rotation;
        copyObject.transform.localScale = transform.localScale;
        copyObject.name = this.name + suffix;

        var copyRenderer = copyObject.AddComponent<MeshRenderer>();
        copyRenderer.material = mat;

        MeshFilter meshFilter = copyObject.AddComponent<MeshFilter>();
        meshFilter.sharedMesh = GetComponent<MeshFilter>().sharedMesh;

        // Only the ghost gets a collider and the PosterSlot tag, and only when the poster itself
        // has a BoxCollider.
        if (suffix == "_GHOST" && GetComponent<BoxCollider>() != null)
        {
            copyObject.AddComponent<BoxCollider>();
            copyObject.tag = "PosterSlot";
        }

        return copyRenderer;
    }

    public void Hide()
    {
        if (ghost)
        {
            ghost.DOKill();
        }

        gameObject.SetActive(false);
    }

    public void ShowOutline(bool show)
    {
        if (outline != null)
        {
            outline.gameObject.SetActive(show);
        }
    }

    public void HideGhost()
    {
        if (!ghost) return;

        ghost.DOKill();
        ghost.gameObject.SetActive(false);
    }

    public void ShowGhost()
    {
        if (!ghost) return;

        ghost.gameObject.SetActive(true);
        // Loops forever between alpha 0.1 and 1, 0.5 s each way. Targeting the ghost lets
        // ghost.DOKill in Hide and HideGhost stop the loop.
        var seq = DOTween.Sequence();
        seq.Append(ghost.material.DOFade(0.1f, 0.5f).SetEase(Ease.OutSine));
        seq.Append(ghost.material.DOFade(1.0f, 0.5f).SetEase(Ease.OutSine));
        seq.SetLoops(-1);
        seq.SetTarget(ghost);
        seq.Play();
    }

    public void ShowOnWall()
    {
        // Stops the ghost pulse and shows the real poster without its outline.
        HideGhost();
        gameObject.SetActive(true);

        if (outline != null)
        {
            outline.gameObject.SetActive(false);
        }
    }
}
