/*
 * Paints every listed UI image with _currentColor, but only on frames where that colour differs
 * from the one last applied.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightGroup : MonoBehaviour
{
    [SerializeField] List<Image> _lights;
    public Color _currentColor = new Color(1, 1, 1, 1);
    Color _prevColor;

    // Update is called once per frame
    void Update()
    {
        // _prevColor starts as transparent black, so the first Update paints the lights unless
        // _currentColor is exactly that colour.
        if (_currentColor != _prevColor)
        {
            _prevColor = _currentColor;
            _lights.ForEach(item => item.color = _currentColor);
        }
    }

    [ExecuteInEditMode]
    void UpdateColor()
    {
        _lights.ForEach(item => item.color = _currentColor);
    }
}
