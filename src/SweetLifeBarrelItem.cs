/*
 * A barrel for the second risk round that shows its result with sprites and a character face. A
 * win swaps in the win sprite and shows the coin text; a loss swaps in the loss sprite and shows
 * an extra element. ResetItem restores the closed sprite, the arrow and the idle face and accepts
 * clicks again, without calling the base reset.
 */
using UnityEngine;

public class SweetLifeBarrelItem : SecondRoundRiskItem
{
    [SerializeField] private SweetLifePersonage _personage;

    [SerializeField] private Sprite _closeSprite;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;

    [SerializeField] private SpriteRenderer _arrow;

    [SerializeField] private SpriteRenderer _looseElement;

    protected override void OnShowWin(int coins)
    {
        if (NullUtil.IsNotNull(_textMesh))
            _textMesh.gameObject.SetActive(true);

        _front.sprite = _winSprite;
        base.OnShowWin(coins);

        if (NullUtil.IsNotNull(_personage))
        {
            _personage.ShowWin();
        }
    }

    protected override void OnShowLoose()
    {
        _front.sprite = _looseSprite;

        base.OnShowLoose();

        if (NullUtil.IsNotNull(_personage))
        {
            _personage.ShowLoose();
        }

        _looseElement.gameObject.SetActive(true);
    }

    public override void ResetItem()
    {
        SetState(true);
        _front.sprite = _closeSprite;
        _arrow.gameObject.SetActive(true);
        if (NullUtil.IsNotNull(_textMesh))
            _textMesh.gameObject.SetActive(false);
        _looseElement.gameObject.SetActive(false);
        _textMesh.enabled = false;
        if (NullUtil.IsNotNull(_personage))
            _personage.ShowIdle();
    }

    /// <summary>
    /// Hides the barrel's arrow, which ResetItem shows again.
    /// </summary>
    public void HideArrow()
    {
        _arrow.gameObject.SetActive(false);
    }
}
