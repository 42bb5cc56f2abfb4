using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Fades the sprite beside it in or out over a time (0 s at once), then calls back. The object
/// stays active.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class Fade : MonoBehaviour
{
    private Tweener _tween;

    public void PlayFadeIn(float duration, Action done = null)
    {
        Play(1f, duration, done);
    }

    public void PlayFadeOut(float duration, Action done = null)
    {
        Play(0f, duration, done);
    }

    void Play(float alpha, float duration, Action done)
    {
        var sprite = GetComponent<SpriteRenderer>();
        Color color = sprite.color;
        color.a = alpha;
        if (_tween != null)
            _tween.Kill();
        if (duration <= 0f)
        {
            sprite.color = color;
            if (done != null) done();
            return;
        }
        _tween = HOTween.To(sprite, duration, new TweenParms().Prop("color", color).OnComplete(() => { if (done != null) done(); }));
    }
}
