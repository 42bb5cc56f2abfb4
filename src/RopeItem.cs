/*
 * Fall-and-reveal behaviour for a ThimbleItem. HideRope removes the rope, FallWinItem or
 * FallRandomLooseItem drops the item sprite with an eased tween and passes this item to the
 * callback when it lands, and the face methods then swap the monkey's sprite. ResetItem kills an
 * unfinished fall, brings back the rope and hides everything else.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Monkey rope: a pick hides the rope and drops what hung on it, a prize or a random empty
/// thing, then the monkey under it shows its face.
/// </summary>
public class RopeItem : ThimbleItem
{
    [SerializeField] private SpriteRenderer _rope;
    [SerializeField] private SpriteRenderer _fallItem;
    [SerializeField] private Sprite _winItemSprite;
    /// <summary>
    /// An empty list makes the loose fall carry a null sprite, so the falling object shows nothing.
    /// </summary>
    [SerializeField] private List<Sprite> _looseItemSprites;
    [SerializeField] private float _fallDistance = 3f;
    [SerializeField] private float _fallDuration = 0.7f;

    [SerializeField] private SpriteRenderer _personage;
    [SerializeField] private Sprite _faceSprite;
    [SerializeField] private Sprite _secondChanceFaceSprite;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;

    /// <summary>
    /// Read only by ShowPersonageFace, so SecondChance must be set before the face is shown.
    /// </summary>
    private bool _secondChance;
    private Vector3 _fallItemPosition;
    /// <summary>
    /// Kept so ResetItem can stop a fall that is still running.
    /// </summary>
    private Tween _fallTween;

    private void Awake()
    {
        // The hanging spot is saved once, so every fall and every reset starts from it.
        _fallItemPosition = _fallItem.transform.localPosition;
    }

    public override bool SecondChance
    {
        set { _secondChance = value; }
    }

    public void HideRope()
    {
        _rope.enabled = false;
    }

    public override void ShowPersonageFace()
    {
        _personage.sprite = _secondChance ? _secondChanceFaceSprite : _faceSprite;
    }

    public override void SetPersonageState(bool value)
    {
        _personage.gameObject.SetActive(value);
    }

    public override void ShowWinPersonage()
    {
        _personage.gameObject.SetActive(true);
        _personage.sprite = _winSprite;
    }

    public override void ShowLoosePersonage()
    {
        _personage.gameObject.SetActive(true);
        _personage.sprite = _looseSprite;
    }

    public void FallWinItem(Action<ThimbleItem> onComplete)
    {
        Fall(_winItemSprite, onComplete);
    }

    public void FallRandomLooseItem(Action<ThimbleItem> onComplete)
    {
        // Random.Range with ints excludes its maximum: with 3 sprites the index is 0, 1 or 2.
        Fall(_looseItemSprites.Count > 0 ? _looseItemSprites[UnityEngine.Random.Range(0, _looseItemSprites.Count)] : null, onComplete);
    }

    /// <summary>
    /// Drops the item from the rope's top down by the fall distance, then calls back with this item.
    /// </summary>
    private void Fall(Sprite sprite, Action<ThimbleItem> onComplete)
    {
        _fallItem.sprite = sprite;
        _fallItem.gameObject.SetActive(true);
        _fallItem.transform.localPosition = _fallItemPosition;
        // Ease.InBack first pulls the item slightly up, then speeds it down; from local y 2 with
        // the defaults it ends at y -1 after 0.7 s.
        _fallTween = _fallItem.transform.DOLocalMoveY(_fallItemPosition.y - _fallDistance, _fallDuration).SetEase(Ease.InBack)
            .OnComplete(() => onComplete(this));
    }

    public override void ResetItem()
    {
        // Kill does not complete the tween, so the callback of an interrupted fall is never
        // called.
        if (_fallTween != null)
            _fallTween.Kill();
        _rope.enabled = true;
        _fallItem.gameObject.SetActive(false);
        // The item is moved back here too, since a killed fall may have stopped midway.
        _fallItem.transform.localPosition = _fallItemPosition;
        _textMesh.gameObject.SetActive(false);
        _personage.gameObject.SetActive(false);
    }
}
