/*
 * Sends progress to the sprite material's "_Progress" float, scaled by 0.85, so 1 becomes 0.85.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    private Material mat;
    public virtual void SetProcent(float progress)
    {
        if (mat == null)
            mat = GetComponent<SpriteRenderer>().material;
        mat.SetFloat("_Progress",progress * 0.85f);
    }
}
