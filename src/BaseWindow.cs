/*
 * Base for all window views. It carries the window type set in the inspector, a RectTransform
 * cached on first use, an optional motion tween and a one-shot destroy callback.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BaseWindow : MonoBehaviour, IWindow
{
    protected RectTransform _rectTransform;
    [SerializeField]
    protected Windows type;
    public Action OnDestroyView;

    public Windows Type
    {
        get { return type; }
        private set { type = value; }
    }

    public RectTransform RectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = this.GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
        private set { _rectTransform = value; }
    }

    public Tween MotionTween { get; set; }

    public virtual void Open()
    {
    }

    public virtual void Close()
    {
    }

    /// <summary>
    /// Kills any running tween so it can't touch a destroyed object, then fires OnDestroyView once
    /// and clears it.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (MotionTween != null)
        {
            MotionTween.Kill();
        }
        if (OnDestroyView != null)
        {
            OnDestroyView();
            OnDestroyView = null;
        }
    }
}
