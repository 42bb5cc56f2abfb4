using UnityEngine;

/// <summary>
/// Round-2 door of the safe game: the lock and the door art change to the result before the
/// prize is shown.
/// </summary>
public class DoorItem : SecondRoundRiskItem
{
    [SerializeField] private SpriteRenderer _lock;

    private Sprite _closedLock;
    private Sprite _closedDoor;

    private void Awake()
    {
        _closedLock = _lock.sprite;
        _closedDoor = _front.sprite;
    }

    public void ShowPrize(bool win, Sprite lockSprite, Sprite door, int coins)
    {
        _lock.sprite = lockSprite;
        _front.sprite = door;
        ShowPrize(win, coins);
    }

    public override void ResetItem()
    {
        base.ResetItem();
        _lock.sprite = _closedLock;
        _front.sprite = _closedDoor;
    }
}
