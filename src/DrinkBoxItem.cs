using UnityEngine;

/// <summary>
/// Lucky Drink bottle: a pick opens it and the character in it shows for PersonageShowDuration,
/// cheerful on a win, sad on an empty pick.
/// </summary>
public class DrinkBoxItem : ThimbleItem
{
    [SerializeField] private SpriteRenderer _bottle;
    [SerializeField] private Sprite _closeSprite;
    [SerializeField] private Sprite _openSprite;
    [SerializeField] private SpriteRenderer _personage;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;
    [SerializeField] private SpriteRenderer _secondChanceMark;

    public float PersonageShowDuration => _personageShowDuration;

    public override bool SecondChance
    {
        set { _secondChanceMark.enabled = value; }
    }

    public void ShowWin()
    {
        Open(_winSprite);
    }

    public void ShowLoose()
    {
        Open(_looseSprite);
    }

    private void Open(Sprite face)
    {
        _bottle.sprite = _openSprite;
        _personage.sprite = face;
        _personage.gameObject.SetActive(true);
    }

    public override void ResetItem()
    {
        _bottle.sprite = _closeSprite;
        _personage.gameObject.SetActive(false);
        _secondChanceMark.enabled = false;
        _textMesh.gameObject.SetActive(false);
    }
}
