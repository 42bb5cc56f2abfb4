/*
 * Fades a popup in and out by animating the alpha of its material, and locks the close button
 * while a fade runs. StartAnimation turns the button off and raises alpha from 0 to 1, then
 * FinishAnimation turns it back on. A click runs Close, which turns the button off again and
 * lowers alpha to 0, then destroys the game object. Subclasses add their own effects by overriding
 * Close and StartAnimation and calling the base versions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using SlotCore;

public class BaseSuperAnimation : MonoBehaviour
{
    [SerializeField] protected SlotButton btnClose;
    [SerializeField] protected Material mainMaterial;

    /// <summary>
    /// This is a rate, not a duration: each frame alpha moves by deltaTime * timeAnim, so 2 makes a
    /// fade last about 0.5 seconds.
    /// </summary>
    public float timeAnim = 2f;

    protected void Awake()
    {
        btnClose.OnClick += Close;
    }
    
    protected void OnDestroy()
    {
        btnClose.OnClick -= Close;
    }
    
    protected virtual void Close()
    {
        // Turning the button off keeps a second click from starting another close fade over this
        // one.
        btnClose.activate = false;
        StartCoroutine(iAnimationClose(mainMaterial, FullClose));
    }

    protected virtual void StartAnimation()
    {
        btnClose.activate = false;
        StartCoroutine(iAnimationShow(mainMaterial, FinishAnimation));
    }

    protected void FinishAnimation()
    {
        btnClose.activate = true;
    }

    protected void FullClose()
    {
        Destroy(gameObject);
    }

    protected IEnumerator iAnimationShow(Material mat, System.Action callback)
    {
        float alpha = 0f;
        Color color = mat.color;
        while (alpha < 1f)
        {
            color.a = alpha;
            mat.color = color;
            alpha += Time.deltaTime * timeAnim;
            yield return null;
        }
        // The loop stops on the first step past 1, so the last alpha it wrote is below 1. This
        // pins the final value before the callback runs.
        color.a = 1f;
        mat.color = color;
        callback();
        yield break;
    }

    protected IEnumerator iAnimationClose(Material mat, System.Action callback)
    {
        float alpha = 1f;
        Color color = mat.color;
        while (alpha > 0f)
        {
            color.a = alpha;
            mat.color = color;
            alpha -= Time.deltaTime * timeAnim;
            yield return null;
        }
        color.a = 0f;
        mat.color = color;
        callback();
        yield break;
    }
}
