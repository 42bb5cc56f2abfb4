/*
 * Relays an animation's FinishAnim call to the assigned callback, if one is set.
 */
using System;
using UnityEngine;

public class AnimatorEvent : MonoBehaviour
{
    public Action callback;

    public void FinishAnim()
    {
        if (callback != null) {
            callback();
        }
    }
}
