using System;
using UnityEngine;

/// <summary>
/// Passes on the end of an animation: the clip's animation event calls AnimationComplete.
/// </summary>
public class AutospinAnimationEvent : MonoBehaviour
{
    public event Action OnAnimationComplete;

    public void AnimationComplete()
    {
        if (OnAnimationComplete != null)
            OnAnimationComplete();
    }
}
