/*
 * Drives the island marker's sprites. UTimer intervals toggle the arrow's visibility and the
 * flipper's mirroring. Each interval is kept in its own field, and every Play call first removes
 * the one held there, so repeated calls leave a single running interval. ResetItem hides the
 * personage, the mark and the text but leaves any running intervals alone.
 */
using UnityEngine;

/// <summary>
/// Island marker: its arrow blinks and its flipper swings side to side while the player may pick;
/// a pick shows the treasure (win) or the pirate (empty) for PersonageShowDuration.
/// </summary>
public class IslandMarkerItem : ThimbleItem
{
    [SerializeField] private SpriteRenderer _arrow;
    [SerializeField] private SpriteRenderer _flipper;
    [SerializeField] private float _arrowBlinkDuration = 0.3f;
    [SerializeField] private float _flipperSwingDuration = 0.5f;
    [SerializeField] private SpriteRenderer _personage;
    [SerializeField] private Sprite _winSprite;
    [SerializeField] private Sprite _looseSprite;
    [SerializeField] private SpriteRenderer _secondChanceMark;

    private UTimer _arrowTimer;
    private UTimer _flipperTimer;

    /// <summary>
    /// Read-only view of the base class's show duration, for whoever times how long the personage
    /// stays up.
    /// </summary>
    public float PersonageShowDuration => _personageShowDuration;

    public override bool SecondChance
    {
        // Unlike the other items, no flag is kept here; the second-chance mark is simply shown or
        // hidden.
        set { _secondChanceMark.enabled = value; }
    }

    public override void SetPersonageState(bool value)
    {
        _personage.gameObject.SetActive(value);
    }

    public void ShowWin()
    {
        _personage.sprite = _winSprite;
    }

    public void ShowLoose()
    {
        _personage.sprite = _looseSprite;
    }

    public void PlayArrowsAnimation()
    {
        UTimer.RemoveTimer(_arrowTimer);
        // The arrow is made visible first, so each blink cycle starts from shown, whatever state
        // the last stop left.
        _arrow.enabled = true;
        _arrowTimer = UTimer.SetInterval(() => _arrow.enabled = !_arrow.enabled, _arrowBlinkDuration);
    }

    public void StopArrowAnimation()
    {
        UTimer.RemoveTimer(_arrowTimer);
        // Stopping leaves the arrow hidden; StopFlipperAnimation instead leaves the flipper on
        // whichever side it last swung to.
        _arrow.enabled = false;
    }

    public void SetFlipperSide(bool left)
    {
        // flipX true is what this item treats as the left side.
        _flipper.flipX = left;
    }

    public void PlayFlipperAnimation()
    {
        UTimer.RemoveTimer(_flipperTimer);
        _flipperTimer = UTimer.SetInterval(() => _flipper.flipX = !_flipper.flipX, _flipperSwingDuration);
    }

    public void StopFlipperAnimation()
    {
        UTimer.RemoveTimer(_flipperTimer);
    }

    public override void ResetItem()
    {
        _personage.gameObject.SetActive(false);
        _secondChanceMark.enabled = false;
        _textMesh.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Both intervals are removed on destroy so their callbacks stop touching this item's
        // renderers.
        UTimer.RemoveTimer(_arrowTimer);
        UTimer.RemoveTimer(_flipperTimer);
    }
}
