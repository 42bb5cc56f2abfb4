/*
 * Manages a popup canvas and its container, and holds a fog alpha value that the show and hide
 * calls overwrite. ShowFog and HideFog set alpha straight to 0 or 1 without using their time
 * argument. TweenUpdate then copies that alpha into the render colour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UICameraAnimator : MonoBehaviour {
    
    /// <summary>
    /// ShowFog sets this to 0 and HideFog sets it to 1; TweenUpdate reads it.
    /// </summary>
    public float alpha;
    private Color renderColor;
    
    [SerializeField] private Canvas _popupsCanvas;
    [SerializeField] private RectTransform _popupsContainer;
    
    public RectTransform PopupsContainer {
        get { return _popupsContainer; }
        set { _popupsContainer = value; }
    }
    
    public void ShowFog(float time) {
        alpha = 0f;
    }

    public void HideFog(float time) {
        alpha = 1f;
    }

    void TweenUpdate() {
        // Color is a struct, so only this component's own copy of the colour has its alpha
        // changed.
        renderColor.a = alpha;
    }

    public void HideCanvas() {
        // Deactivating the canvas GameObject hides every popup under it at once; ShowCanvas
        // reverses this.
        _popupsCanvas.gameObject.SetActive(false);
    }

    public void ShowCanvas() {
        _popupsCanvas.gameObject.SetActive(true);
    }
}
