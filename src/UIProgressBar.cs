/*
 * Shows progress by resizing a RectTransform's width between a minimum and a maximum, keeping its
 * height.
 */
using UnityEngine;

public class UIProgressBar : ProgressBar {

    [SerializeField] private float _minWidth = 80;
    [SerializeField] private float _maxWidth = 370;
    private RectTransform _rectTransform;


    public override void SetProcent(float progress) {
        // The RectTransform is fetched lazily on the first call and then cached.
        if (_rectTransform == null) {
            _rectTransform = GetComponent<RectTransform>();
        }
        // Mathf.Lerp clamps progress to 0–1, so with the defaults 0.5 gives a width of 225 and 1.5
        // gives 370.
        _rectTransform.sizeDelta = new Vector2(Mathf.Lerp(_minWidth, _maxWidth, progress),_rectTransform.sizeDelta.y);
    }
}
