/*
 * Tip-and-drop behaviour for a ThimbleItem. TurnLever lowers the lever, and then FallWinItem or
 * DrainShit slides the matching sprite down and passes this item to the callback when the slide
 * ends. ResetItem puts the lever back up and hides the sprites for the next round. It does not
 * move them back, because every drop first moves its sprite to the spot saved in Awake.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Gnome wagon: the lever tips it, and what was inside drops out, gold on a win or dirt on an
/// empty pick; the gnome in it then shows its face.
/// </summary>
public class GnomeWagonItem : ThimbleItem
{
    [SerializeField] private SpriteRenderer _lever;
    [SerializeField] private Sprite _leverUpSprite;
    [SerializeField] private Sprite _leverDownSprite;
    [SerializeField] private SpriteRenderer _gold;
    [SerializeField] private SpriteRenderer _shit;
    [SerializeField] private float _fallDistance = 2f;
    [SerializeField] private float _fallDuration = 0.7f;

    [SerializeField] private SpriteRenderer _personage;
    [SerializeField] private Sprite _faceSprite;
    [SerializeField] private Sprite _secondChanceFaceSprite;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;

    /// <summary>
    /// Only stored here; ShowPersonageFace reads it when it runs, so SecondChance must be set
    /// before the face is shown.
    /// </summary>
    private bool _secondChance;
    /// <summary>
    /// Start positions taken in Awake, so every drop begins at the same place wherever the previous
    /// one stopped.
    /// </summary>
    private Vector3 _goldPosition;
    private Vector3 _shitPosition;

    private void Awake()
    {
        _goldPosition = _gold.transform.localPosition;
        _shitPosition = _shit.transform.localPosition;
    }

    public override bool SecondChance
    {
        set { _secondChance = value; }
    }

    public void TurnLever()
    {
        _lever.sprite = _leverDownSprite;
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
        Drop(_gold, _goldPosition, onComplete);
    }

    public void DrainShit(Action<ThimbleItem> onComplete)
    {
        Drop(_shit, _shitPosition, onComplete);
    }

    private void Drop(SpriteRenderer item, Vector3 from, Action<ThimbleItem> onComplete)
    {
        item.gameObject.SetActive(true);
        item.transform.localPosition = from;
        // Moves down in local space; for example, gold at local y 1 with the default values ends
        // at y -1 after 0.7 s, and only then is onComplete called with this item.
        item.transform.DOLocalMoveY(from.y - _fallDistance, _fallDuration).OnComplete(() => onComplete(this));
    }

    public override void ResetItem()
    {
        // The lever sprite goes back to up; the gold and dirt positions are left as they are,
        // because Drop resets them.
        _lever.sprite = _leverUpSprite;
        _gold.gameObject.SetActive(false);
        _shit.gameObject.SetActive(false);
        _textMesh.gameObject.SetActive(false);
        _personage.gameObject.SetActive(false);
    }
}
