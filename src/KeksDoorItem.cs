using UnityEngine;

/// <summary>
/// Keks door: opens on a pick to show a cake (win) or the cat (empty); the cook behind it shows
/// whether the second chance is still there.
/// </summary>
public class KeksDoorItem : ThimbleItem
{
    [SerializeField] private SpriteRenderer _door;
    [SerializeField] private Sprite _closeSprite;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;

    [SerializeField] private SpriteRenderer _personage;
    [SerializeField] private Sprite _faceSprite;
    [SerializeField] private Sprite _secondChanceFaceSprite;

    private bool _secondChance;

    public override bool SecondChance
    {
        set { _secondChance = value; }
    }

    public override void ShowPersonageFace()
    {
        _personage.sprite = _secondChance ? _secondChanceFaceSprite : _faceSprite;
    }

    public override void SetPersonageState(bool value)
    {
        _personage.gameObject.SetActive(value);
    }

    public void ShowWin()
    {
        _door.sprite = _winSprite;
    }

    public void ShowLoose()
    {
        _door.sprite = _looseSprite;
    }

    public override void ResetItem()
    {
        _door.sprite = _closeSprite;
        _textMesh.gameObject.SetActive(false);
        _personage.gameObject.SetActive(false);
    }
}
