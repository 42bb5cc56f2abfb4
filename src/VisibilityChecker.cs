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
    /// With a clipping viewport set the camera is never fetched, so the world-to-screen calls get a
    /// null camera, which suits only a Screen Space Overlay canvas.
    /// </summary>
    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        IsVisible = false;
        if (clippingViewport != null) {
            return;
        }
        _mainCamera = Camera.main;
    }

    void Update()
    {
        // Visibility is not tracked while nobody listens, so IsVisible can stay stale until a
        // subscriber appears.
        if (OnChangeVisibility == null) {
            return;
        }

        bool visible;
        if (clippingViewport == null) {
            visible = _rectTransform.IsVisibleFrom(_mainCamera);
        } else {
            visible = _rectTransform.IsVisibleFrom(_mainCamera, clippingViewport);
        }

        // The event fires only on a change between frames.
        if (IsVisible != visible) {
            IsVisible = visible;
            OnChangeVisibility(IsVisible);
        }
    }
}
