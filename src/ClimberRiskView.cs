/*
 * Drives the visuals of a climbing risk round: prize labels per zone, per-zone items (ropes, evil
 * caves, personage, arrows, touch state) reached by casting the base class's item list to
 * ClimberZoneItem, and a background that is tweened vertically to scroll the scene. Moving up
 * lowers the background's y by a distance scaled by its localScale.y. A loose move first rises,
 * then waits on a timer, then falls back by the same distance. StartGame restores both positions,
 * and the pending fall timer is cleared before a new one is set and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ClimberRiskView : SlotCore.ThimblesBaseRiskView
{
    [SerializeField]
    protected List<TextMeshPro> _txtZonePrizes;
    [SerializeField]
    protected ClimberWinZone _winZone;
    [SerializeField]
    protected float _zoneHeight;

    [SerializeField]
    protected Transform _background;
    [SerializeField]
    protected Vector3 _backgroundZeroPosition;

    #region Timer
    /// <summary>
    /// Holds the one pending fall scheduled at the end of a loose rise.
    /// </summary>
    private UTimer _moveLooseTimer;
    #endregion

    public ClimberWinZone WinZone => this._winZone;

    public void ClearPrizeTexts()
    {
        this._txtZonePrizes.ForEach(prizeText =>
        {
            prizeText.gameObject.SetActive(false);
        });
    }

    public void SetZonePrize(int index, int amount)
    {
        TextMeshPro prizeText = this._txtZonePrizes[index];
        prizeText.gameObject.SetActive(true);
        prizeText.text = amount.ToString();
    }

    /// <summary>
    /// The default of -1 matches no index, so every zone shows ropes; any other value skips that
    /// zone.
    /// </summary>
    public void ShowRopes(List<int> availableRopes, int currentZoneIndex = -1)
    {
        for (int i = 0; i < this._thimbleItemsList.Count; i++)
        {
            if (i == currentZoneIndex) continue;
            ((ClimberZoneItem)this._thimbleItemsList[i]).ShowRopes(availableRopes);
        }
    }

    /// <summary>
    /// Does not call the base StartGame; it only resets the view root to the origin and the
    /// background to its zero position.
    /// </summary>
    public override void StartGame()
    {
        this.transform.localPosition = Vector3.zero;
        this._background.localPosition = this._backgroundZeroPosition;
    }

    public void MoveWinZoneUp(ClimberRopeItem ropeItem)
    {
        // Starts from the current position, so moves add up, and a move begun mid-tween starts
        // from the partial position.
        Vector3 endPosition = _background.localPosition;
        // Example: WinMoveDistance 2 with localScale.y 1.5 lowers the background's y by 3.
        endPosition.y -= ropeItem.WinMoveDistance * _background.localScale.y;
        HOTween.To(this._background, ropeItem.ClimbWinAnimationDuration, new TweenParms()
                .Prop("localPosition", endPosition)
                .Ease(EaseType.Linear)
            );
    }

    public void ShowEvilCaves(int currentZone, int ropeIndex)
    {
        ((ClimberZoneItem)this._thimbleItemsList[currentZone]).ShowEvils(ropeIndex);
    }

    public void MoveLooseZoneUp(ClimberRopeItem ropeItem)
    {
        Vector3 endPosition = _background.localPosition;
        endPosition.y -= ropeItem.LooseMoveDistance * _background.localScale.y;
        HOTween.To(this._background, ropeItem.ClimbLooseRiseAnimationDuration, new TweenParms()
                .Prop("localPosition", endPosition)
                .Ease(EaseType.Linear)
                .OnComplete(() =>
                {
                    // Clears any earlier pending fall so only one fall is ever queued.
                    RemoveMoveLooseTimer();
                    this._moveLooseTimer = UTimer.SetTimeout(() =>
                    {
                        MoveLooseZoneDown(ropeItem);
                    }, ropeItem.EvilCaveKickAssDuration);
                })
            );
    }

    private void RemoveMoveLooseTimer()
    {
        UTimer.RemoveTimer(_moveLooseTimer);
    }

    public void MoveLooseZoneDown(ClimberRopeItem ropeItem)
    {
        // Reads the position at call time and adds back LooseMoveDistance, undoing the rise if
        // nothing moved the background in between.
        Vector3 endPosition = _background.localPosition;
        endPosition.y += ropeItem.LooseMoveDistance * _background.localScale.y;
        HOTween.To(this._background, ropeItem.ClimbLooseFallAnimationDuration, new TweenParms()
                .Prop("localPosition", endPosition)
                .Ease(EaseType.Linear)
            );
    }

    public void ShowPersonage(int currentZone)
    {
        // Zones at or past the item count (above the top) are ignored; negative indices are not
        // checked.
        if (currentZone >= this._thimbleItemsList.Count) return;
        ((ClimberZoneItem)this._thimbleItemsList[currentZone]).ShowPersonageFace();
    }

    public void HidePersonage(int currentZone)
    {
        ((ClimberZoneItem)this._thimbleItemsList[currentZone]).HidePersonage();
    }

    public void FitPositionToZone(int zoneIndex, float duration)
    {
        // Sets an absolute target from the zero position rather than the current one, which
        // discards any offset left by earlier moves.
        Vector3 endPosition = _backgroundZeroPosition;
        // Example: zone 3, _zoneHeight 2, scale 1 gives a target y 6 below the zero position.
        endPosition.y -= zoneIndex * _zoneHeight * _background.localScale.y;
        HOTween.To(this._background, duration, new TweenParms()
                .Prop("localPosition", endPosition)
                .Ease(EaseType.Linear)
            );
    }

    public void BlinkArrows(int currentZone)
    {
        if (currentZone >= this._thimbleItemsList.Count) return;
        ((ClimberZoneItem)this._thimbleItemsList[currentZone]).BlinkArrows();
    }

    public void HideArrows(int currentZone)
    {
        if (currentZone >= this._thimbleItemsList.Count) return;
        ((ClimberZoneItem)this._thimbleItemsList[currentZone]).HideArrows();
    }

    public void DeactivateTouches()
    {
        this._thimbleItemsList.ForEach(item =>
        {
            ((ClimberZoneItem)item).SetState(false);
        });
    }

    /// <summary>
    /// Only the zone the climber stands in takes touches; past the top none does.
    /// </summary>
    public void ActivateTouches(int currentZone)
    {
        // Every zone is switched off first, so at most one zone is active afterwards.
        DeactivateTouches();
        if (currentZone < this._thimbleItemsList.Count)
            ((ClimberZoneItem)this._thimbleItemsList[currentZone]).SetState(true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Stops a queued fall from tweening the background after this object is destroyed.
        RemoveMoveLooseTimer();
    }
}
