using UnityEngine;

/// <summary>
/// Safe that hides its front when opened and shows one of three prize renderers.
/// </summary>
public class SafeItem : ThimbleItem
{
    [SerializeField]
    protected SpriteRenderer coins;
    [SerializeField]
    protected SpriteRenderer scale;
    [SerializeField]
    protected SpriteRenderer jackPot;
    [SerializeField]
    protected SpriteRenderer front;

    public override void ResetItem()
    {
        // Prize renderers are optional and null-checked here, but front is required.
        if (coins != null) coins.enabled = false;
        if (scale != null) scale.enabled = false;
        if (jackPot != null) jackPot.enabled = false;
        front.enabled = true;
    }

    /// <summary>
    /// The renderer for the given type must be assigned; an unmatched type or missing renderer
    /// leaves prizeRenderer null and the next line throws.
    /// </summary>
    public void ShowPrize(SafePrize type, Sprite ico)
    {
        SpriteRenderer prizeRenderer=null;
        switch (type)
        {
            case SafePrize.COINS:
                prizeRenderer = coins;
                break;
            case SafePrize.MULTIPLIER:
                prizeRenderer = scale;
                break;
            case SafePrize.JACKPOT:
                prizeRenderer = jackPot;
                break;
        }
        prizeRenderer.sprite = ico;
        prizeRenderer.enabled = true;
        front.enabled = false;
        // Opened safes are no longer clickable.
        _state = false;

    }
}
