/*
 * Shows progress by setting an Image's fill amount, looking up the Image lazily on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFillProgress : ProgressBar {

    [SerializeField] private float _minWidth = 80;
    [SerializeField] private float _maxWidth = 370;
    private Image _image;


    public override void SetProcent(float progress) {
        // The Image is fetched on the first call and cached, so it must sit on the same
        // GameObject.
        if (_image == null) {
            _image = GetComponent<Image>();
        }
        _image.fillAmount = progress;
    }
}
