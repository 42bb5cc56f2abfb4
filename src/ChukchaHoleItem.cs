using UnityEngine;

/// <summary>
/// Ice hole of the Chukcha game: a pick pulls out the fish of the prize's size (one sprite per
/// prize index) or an empty boot.
/// </summary>
public class ChukchaHoleItem : ThimbleItem
{
    [SerializeField] private SpriteRenderer _catch;
    [SerializeField] private Sprite[] _prizeSprites;
    [SerializeField] private Sprite _looseSprite;
    [SerializeField] private SpriteRenderer _secondChanceMark;

    public override bool SecondChance
    {
        set { _secondChanceMark.enabled = value; }
    }

    /// <summary>
    /// prizeIndex is the prize's place in the table, -1 for an empty pick.
    /// </summary>
    public void ShowPrize(int multi, int prizeIndex)
    {
        ShowPrize(multi);
        if (prizeIndex >= 0 && prizeIndex < _prizeSprites.Length)
            _catch.sprite = _prizeSprites[prizeIndex];
    }

    public void ShowWin()
    {
        _catch.enabled = true;
    }

    public void ShowLoose()
    {
        _catch.sprite = _looseSprite;
        _catch.enabled = true;
    }

    public override void ResetItem()
    {
        _catch.enabled = false;
        _secondChanceMark.enabled = false;
        _textMesh.gameObject.SetActive(false);
    }
}
