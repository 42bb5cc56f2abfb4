/*
 * Animates one reel's blur. While it is playing, FixedUpdate cycles the supplied sprites, and
 * while tweening it moves the material alpha linearly between the hide and show values, then
 * raises a completion event. Play fades in and starts the frames. Stop fades out, and only the
 * hide completion disables the renderer.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using TMPro;

public class SlotReelBlurAnimator : MonoBehaviour
{
    [SerializeField]
    private string _blurAnimationName = "slotBlur";
    [SerializeField]
    private SpriteRenderer _spriteRenderer;
    [SerializeField]
    private float _showDuration = 0.2f;
    [SerializeField]
    private float _hideDuration = 0.2f;
    [SerializeField]
    private float _hideAlpha, _showAlpha = 1;

    private Renderer _renderer;

    private float _currentAlpha;
    private float _deltaAlpha;
    private bool _fadeIn;
    private bool _playing;
    private float _lastTimeAnim;
    private int _currentPositionIndex;

    public event Action OnShowComplete;
    public event Action OnHideComplete;

    /// <summary>
    /// The setter writes a white tint carrying the new alpha to the material, so each change shows
    /// at once.
    /// </summary>
    float CurrentAlpha
    {
        get => _currentAlpha;
        set
        {
            _currentAlpha = value;
            _renderer.material.color = new Color(1,1,1,_currentAlpha);
        }
    }

    public bool Tweening { get; private set; }

    public List<Sprite> Sprites { private get; set; }
    public float FrameDelay { private get; set; }

    void Awake()
    {
        _renderer = _spriteRenderer.gameObject.GetComponent<Renderer>();
        Tweening = false;
        CurrentAlpha = _hideAlpha;
        _spriteRenderer.enabled = false;
    }

    public void Play()
    {
        Tweening = true;
        _fadeIn = true;
        _spriteRenderer.enabled = true;
        _playing = true;
        
        _renderer.material.color = new Color(1,1,1,_hideAlpha);
    }

    public void Stop()
    {
        Tweening = true;
        _fadeIn = false;
        
        _renderer.material.color = new Color(1,1,1,_showAlpha);
    }

    void FixedUpdate()
    {
        if (_playing)
        {
            if (Time.time > _lastTimeAnim + FrameDelay)
            {
                _lastTimeAnim = Time.time;
                _spriteRenderer.sprite = Sprites[_currentPositionIndex];
                _currentPositionIndex++;
                // The index wraps to 0 after the last sprite, so with 8 sprites it runs 0 to 7 and
                // starts again.
                _currentPositionIndex = _currentPositionIndex < Sprites.Count ? _currentPositionIndex : 0;
            }
        }
        
        if (Tweening)
        {
            // With the defaults (alpha 0 to 1, 0.2 s) and a 0.02 s fixed step, alpha changes by
            // 0.1 per step and reaches the target in 10 steps.
            CurrentAlpha += _fadeIn ? (Time.fixedDeltaTime * (_showAlpha - _hideAlpha) / _showDuration) : (-Time.fixedDeltaTime * (_showAlpha - _hideAlpha) / _hideDuration);
            // The checks use >= and <= because the last step can overshoot the target.
            var isTweeningComplete = _fadeIn ? (CurrentAlpha >= _showAlpha) : (CurrentAlpha <= _hideAlpha);
            if (isTweeningComplete)
            {
                Tweening = false;
                if (_fadeIn)
                {
                    ShowComplete();
                }
                else
                {
                    HideComplete();
                }
            }
        }
    }

    void ShowComplete()
    {
        _renderer.material.color = new Color(1,1,1,_showAlpha);
        OnShowComplete?.Invoke();
    }
    
    void HideComplete()
    {
        _renderer.material.color = new Color(1,1,1,_showAlpha);
        // Frame cycling stops here and resumes only on the next Play.
        _spriteRenderer.enabled = false;
        _playing = false;
        OnHideComplete?.Invoke();
    }
    
    
}
