/*
 * Checks each frame whether the object's RectTransform is on screen, or inside clippingViewport
 * when one is set, and raises OnChangeVisibility only when that answer changes.
 */
using System;
using UnityEngine;

public class VisibilityChecker : MonoBehaviour
{
    public RectTransform clippingViewport;
    private RectTransform _rectTransform;
    private bool _isVisible;
    private Camera _mainCamera;

    public bool IsVisible { 
        get {
            return _isVisible;
        }
        
        private set {
            _isVisible = value;
        }
    }

    public event Action<bool> OnChangeVisibility;

    /// <summary>
    /// The main camera is fetched with or without a clipping viewport, since both checks project
    /// through it.
    /// </summary>
    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        IsVisible = false;
        _mainCamera = Camera.main;
    }

    void Update()
    {
        // With no subscriber the check is skipped, so IsVisible keeps its last value until someone
        // listens.
        if (OnChangeVisibility == null) {
            return;
        }

        bool visible;
        if (clippingViewport == null) {
            // Any visible corner, or for the screen check the centre, counts as visible.
            visible = _rectTransform.IsVisibleFrom(_mainCamera);
        } else {
            visible = _rectTransform.IsVisibleFrom(_mainCamera, clippingViewport);
        }

        // Firing only on change means listeners hear each transition once.
        if (IsVisible != visible) {
            IsVisible = visible;
            OnChangeVisibility(IsVisible);
        }
    }
}
