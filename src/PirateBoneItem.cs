/*
 * Shows one bone slot. Update blinks an arrow and, while rotating, cycles blur sprites; ShowBone
 * stops the cycle and shows the face for a rolled value.
 */
using System.Collections.Generic;
using UnityEngine;

public class PirateBoneItem : ThimbleItem
{
    [SerializeField]
    private SpriteRenderer _grid;

    [SerializeField]
    private SpriteRenderer _arrow;

    [Space, SerializeField]
    private SpriteRenderer _blurFace;

    [SerializeField]
    private List<Sprite> _blurSprites;

    [Space, SerializeField]
    private SpriteRenderer _boneFace;

    [SerializeField]
    private List<Sprite> _boneSprites;

    [SerializeField]
    private float _arrowAnimDelay = 0.5f;

    private bool _playArrow;
    private float _lastTimeArrowAnim;
    private bool _rotating;
    private int _currentBlurSpriteIndex;
    private float _lastTimeBlurAnim;

    [SerializeField]
    private float _blurAnimDelay = 0.05f;

    private void Update()
    {
        if (_playArrow)
        {
            if (Time.time > _lastTimeArrowAnim + _arrowAnimDelay)
            {
                _lastTimeArrowAnim = Time.time;
                _arrow.gameObject.SetActive(!_arrow.gameObject.activeSelf);
            }
        }
        if (_rotating)
        {
            if (Time.time > _lastTimeBlurAnim + _blurAnimDelay)
            {
                _lastTimeBlurAnim = Time.time;
                // Cycles the blur list every 0.05 s and wraps to 0; with three sprites the index
                // runs 0, 1, 2, 0.
                _blurFace.sprite = _blurSprites[_currentBlurSpriteIndex];
                _currentBlurSpriteIndex++;
                _currentBlurSpriteIndex = _currentBlurSpriteIndex < _blurSprites.Count ? _currentBlurSpriteIndex : 0;
            }
        }
    }

    public void SetArrowState(bool value)
    {
        _arrow.gameObject.SetActive(value);
    }

    /// <summary>
    /// The blur index is not reset here, so a new roll resumes the cycle where the last one
    /// stopped.
    /// </summary>
    public void Rotate()
    {
        _grid.gameObject.SetActive(false);
        _rotating = true;
        _boneFace.gameObject.SetActive(false);
    }

    public void ShowBone(int value)
    {
        _rotating = false;
        _blurFace.sprite = _blurSprites[0];
        _boneFace.gameObject.SetActive(true);
        // value is one-based: 1 shows the first bone sprite, so it must run from 1 to the sprite
        // count.
        _boneFace.sprite = _boneSprites[value - 1];
    }

    public void ShowGrid()
    {
        _grid.gameObject.SetActive(true);
    }

    public void HideGrid()
    {
        _grid.gameObject.SetActive(false);
    }

    public void PlayArrow()
    {
        _playArrow = true;
    }

    /// <summary>
    /// Clearing the flag first stops Update from toggling the arrow back on after it is hidden.
    /// </summary>
    public void HideArrow()
    {
        _playArrow = false;
        _arrow.gameObject.SetActive(false);
    }
}
