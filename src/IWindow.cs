/*
 * Window contract: open and close, an identifying type, its RectTransform, and a settable DOTween
 * motion tween.
 */
using DG.Tweening;
using UnityEngine;

public interface IWindow {

    void Open();
    void Close();

    Windows Type { get; }
    RectTransform RectTransform { get; }
    Tween MotionTween { get; set; }
}
