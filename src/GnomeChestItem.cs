using UnityEngine;

/// <summary>
/// Round-2 chest of the gnome game: opens on the prize, and the gnome behind it shows the
/// result's face; the arrow over it points at the chests until one is picked.
/// </summary>
public class GnomeChestItem : SecondRoundRiskItem
{
    [SerializeField] private Sprite _closeSprite;
    [SerializeField] private Sprite _openSprite;
    [SerializeField] private SpriteRenderer _arrow;
    [SerializeField] private SpriteRenderer _personage;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;

    protected override void OnShowWin(int coins)
    {
        _front.sprite = _openSprite;
        base.OnShowWin(coins);
    }

    protected override void OnShowLoose()
    {
        _front.sprite = _openSprite;
        _personage.sprite = _looseSprite;
    }

    /// <summary>
    /// Brings the gnome out with the face the result already gave it.
    /// </summary>
    public void showPersonage()
    {
        _personage.gameObject.SetActive(true);
    }

    public void showPersonageWin()
    {
        _personage.sprite = _winSprite;
        _personage.gameObject.SetActive(true);
    }

    public void HideArrow()
    {
        _arrow.gameObject.SetActive(false);
    }

    public override void ResetItem()
    {
        base.ResetItem();
        _front.sprite = _closeSprite;
        _arrow.gameObject.SetActive(true);
        _personage.gameObject.SetActive(false);
    }
}
