using System;
using Holoville.HOTween;
using TMPro;
using UnityEngine;

/// <summary>
/// Rolls the number of the TextMeshPro beside it from the value shown to a new one, then calls
/// back.
/// </summary>
[RequireComponent(typeof(TextMeshPro))]
public class FluentText : MonoBehaviour
{
    [SerializeField] float duration = 1f;

    // Для Tween
    public int tweenValue;

    private Tweener _tween;

    public void SetTextValue(int value)
    {
        if (_tween != null)
            _tween.Kill();
        tweenValue = value;
        TweenValueUpdate();
    }

    public void PlayFluent(int target, Action done = null)
    {
        if (_tween != null)
            _tween.Kill();
        TweenParms parms = new TweenParms().Prop("tweenValue", target)
                                           .Ease(EaseType.EaseOutQuad)
                                           .OnUpdate(TweenValueUpdate)
                                           .OnComplete(() => { if (done != null) done(); });
        _tween = HOTween.To(this, duration, parms);
    }

    private void TweenValueUpdate()
    {
        GetComponent<TextMeshPro>().text = tweenValue.ToString();
    }
}
