using UnityEngine;

/// <summary>
/// The gnome beside the wagons: its face tells whether the second chance is still there.
/// </summary>
public class GnomePersonage : ThimblesGamePersonage
{
    [SerializeField] private SpriteRenderer _face;
    [SerializeField] private Sprite _faceSprite;
    [SerializeField] private Sprite _secondChanceFaceSprite;

    public override void ShowFace()
    {
        _face.sprite = SecondChance ? _secondChanceFaceSprite : _faceSprite;
    }
}
