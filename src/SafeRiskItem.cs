/*
 * A safe in a risk round that shows a multiplier prize and then counts it down. ShowPrizeRisk
 * stores the multiplier, reveals the "x" text with a slide tween, swaps the icon, hides the front
 * and stops the item from taking part again; PlayAnimation then counts the multiplier down through
 * a callback. ResetItem returns the text position, its visibility and the character state to their
 * starting values so the safe can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SafeRiskItem : SafeItem
{
    //icons and scale of win
    [SerializeField] private SpriteRenderer icons;

    [SerializeField] private TMPro.TextMeshPro textMesh;

    private RectTransform rectText;

    [SerializeField] private Animator frontAnim;
    [SerializeField] private SafeMan safeMan;

    private DG.Tweening.Tween _textMotionTween;

    /// <summary>
    /// Closed and revealed anchor positions of the prize text; ShowAnim tweens towards the open Y.
    /// </summary>
    private Vector3 textBasePosition = new Vector3(0.7f, 2.16f, -0.1f);
    private Vector3 textOpenPosition = new Vector3(0.7f, -0.16f, -0.1f);

    private void Awake()
    {
        rectText = textMesh.GetComponent<RectTransform>();

        if (NullUtil.IsNotNull(rectText))
            rectText.anchoredPosition = textBasePosition;

        if (NullUtil.IsNotNull(safeMan))
            safeMan.SetState(false);
    }

    public override void ResetItem()
    {
        // Set before the base reset runs.
        _state = true;
        base.ResetItem();
        if (NullUtil.IsNotNull(textMesh))
            textMesh.enabled = false;
        if (NullUtil.IsNotNull(rectText))
            rectText.anchoredPosition = textBasePosition;
        if (NullUtil.IsNotNull(safeMan))
            safeMan.SetState(false);
    }

    private void EnableAnim()
    {
        frontAnim.enabled = true;
    }

    public void ShowPrizeRisk(int scale, Sprite sprite)
    {
        _scale = scale;
        // A multiplier of zero or less shows no text and plays no slide.
        if (scale > 0)
        {
            textMesh.text = "x" + scale;
            textMesh.enabled = true;
            ShowAnim();
        }

        if (NullUtil.IsNotNull(icons))
        {
            icons.sprite = sprite;
        }

        if (NullUtil.IsNotNull(front))
        {
            front.enabled = false;
        }

        _state = false;
    }

    public override void SetPersonageState(bool value)
    {
        if (NullUtil.IsNotNull(safeMan))
        {
            safeMan.SetState(value);
        }
    }

    public override void SetProtection(bool value)
    {
        if (NullUtil.IsNotNull(safeMan))
        {
            safeMan.SetProtection(value);
        }
    }

    public override void PlayAnimation(Action<int> callBack)
    {
        StartCoroutine(ScaleAnimation(callBack));
    }

    IEnumerator ScaleAnimation(Action<int> callBack)
    {
        // For example, a multiplier of 3 shows x3, x2, x1, invoking the callback with 1 every 0.2
        // seconds, then hides the text and invokes it once with 0 to mark the end.
        while (_scale > 0)
        {
            textMesh.text = "x" + _scale;
            callBack.Invoke(1);
            yield return new WaitForSeconds(0.2f);
            _scale--;
        }

        textMesh.enabled = false;
        callBack.Invoke(0);
    }


    private void ShowAnim()
    {
           
        _textMotionTween = rectText.DOLocalMoveY(-0.16f, 0.5f);
    }


    private void OnDestroy()
    {
        // Kills the tween so it does not keep running on a destroyed object.
        if (_textMotionTween != null)
            _textMotionTween.Kill();
    }
}
