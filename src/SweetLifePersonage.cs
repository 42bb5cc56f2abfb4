/*
 * A thimble-game character whose face sprite switches between win, loss and idle; each method does
 * nothing while no face renderer is assigned.
 */
using UnityEngine;

public class SweetLifePersonage : ThimblesGamePersonage
{
    
    [SerializeField] private SpriteRenderer _face;

    [SerializeField] private Sprite _winRoundSprite;
    [SerializeField] private Sprite _looseRoundSprite;
    [SerializeField] private Sprite _IdleSprite;

    public override void ShowWin()
    {
        if (NullUtil.IsNotNull(_face))
            _face.sprite = _winRoundSprite;
    }

    public override void ShowLoose()
    {
        if (NullUtil.IsNotNull(_face))
            _face.sprite = _looseRoundSprite;
    }

    public void ShowIdle()
    {
        if (NullUtil.IsNotNull(_face))
            _face.sprite = _IdleSprite;
    }
}
