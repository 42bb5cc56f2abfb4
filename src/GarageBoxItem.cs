using System;
using UnityEngine;

/// <summary>
/// Garage box with its number painted on: a win opens the lid over the open duration and then
/// calls back (the prize is shown then), an empty pick shows the empty box at once.
/// </summary>
public class GarageBoxItem : ThimbleItem
{
    [SerializeField] private SpriteRenderer _box;
    [SerializeField] private Sprite _closeSprite;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;
    [SerializeField] private TMPro.TextMeshPro _number;
    [SerializeField] private SpriteRenderer _secondChanceMark;
    [SerializeField] private float _openDuration = 0.5f;

    public override bool SecondChance
    {
        set { _secondChanceMark.enabled = value; }
    }

    public void SetNumberColor(Color color)
    {
        _number.color = color;
    }

    public void ShowWin(Action onOpened)
    {
        _box.sprite = _winSprite;
        UTimer.RemoveTimer(_animationTimer);
        _animationTimer = UTimer.SetTimeout(onOpened, _openDuration);
    }

    public void ShowLoose()
    {
        _box.sprite = _looseSprite;
    }

    public override void ResetItem()
    {
        UTimer.RemoveTimer(_animationTimer);
        _box.sprite = _closeSprite;
        _secondChanceMark.enabled = false;
        _textMesh.gameObject.SetActive(false);
    }
}
