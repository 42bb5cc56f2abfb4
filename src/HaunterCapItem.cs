using UnityEngine;

/// <summary>
/// Haunter cap: lifted on a pick, it shows the treasure (win) or the ghost (empty) under it; a
/// saved second chance shows the amulet.
/// </summary>
public class HaunterCapItem : ThimbleItem
{
    [SerializeField] private SpriteRenderer _cap;
    [SerializeField] private Sprite _closeSprite;
    [SerializeField] private Sprite _openSprite;
    [SerializeField] private SpriteRenderer _under;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;
    [SerializeField] private SpriteRenderer _secondChanceMark;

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

    private void Open(Sprite under)
    {
        _cap.sprite = _openSprite;
        _under.sprite = under;
        _under.enabled = true;
    }

    public override void ResetItem()
    {
        _cap.sprite = _closeSprite;
        _under.enabled = false;
        _secondChanceMark.enabled = false;
        _textMesh.gameObject.SetActive(false);
    }
}
