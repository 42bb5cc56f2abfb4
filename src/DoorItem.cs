using UnityEngine;

/// <summary>
/// Round-2 door of the safe game: the lock and the door art change to the result before the
/// prize is shown.
/// </summary>
public class DoorItem : SecondRoundRiskItem
{
    [SerializeField] private SpriteRenderer _lock;

    public void ShowPrize(bool win, Sprite lockSprite, Sprite door, int coins)
    {
        _lock.sprite = lockSprite;
        _front.sprite = door;
        ShowPrize(win, coins);
    }
}
