/*
 * Groups the rope items and forwards click handlers, state and reset to each of them. It adds zone
 * actions: showing a chosen subset of ropes, showing caves on every rope except the picked one,
 * and blinking or hiding all arrows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClimberZoneItem : ThimbleItem
{
    [SerializeField]
    protected List<ClimberRopeItem> _ropeItems;

    [SerializeField]
    protected SpriteRenderer _personage;

    private void Awake()
    {
        // Each rope's Index is its position in the list, which ShowEvils compares against the
        // picked rope index.
        _ropeItems.ForEach((ClimberRopeItem rope) =>
        {
            rope.Index = _ropeItems.IndexOf(rope);
        });
    }

    public void ShowRopes(List<int> indexes)
    {
        // Every rope is hidden and reset first, so only ropes listed in indexes are visible
        // afterwards; with four ropes and indexes {0, 2}, ropes 1 and 3 stay hidden.
        _ropeItems.ForEach((ClimberRopeItem rope) =>
        {
            rope.gameObject.SetActive(false);
            rope.ResetItem();
        });
        indexes.ForEach((int index) =>
        {
            _ropeItems[index].gameObject.SetActive(true);
        });
    }

    public override void AddClickHandler(Action<ThimbleItem> handler)
    {
        _ropeItems.ForEach((ClimberRopeItem item) =>
        {
            item.AddClickHandler(handler);
        });
    }

    public override void RemoveClickHandler(Action<ThimbleItem> handler)
    {
        _ropeItems.ForEach((ClimberRopeItem item) =>
        {
            item.RemoveClickHandler(handler);
        });
    }

    public override void SetState(bool value)
    {
        _ropeItems.ForEach((ClimberRopeItem item) =>
        {
            item.SetState(value);
        });
    }

    public override void ResetItem()
    {
        _ropeItems.ForEach((ClimberRopeItem item) =>
        {
            item.ResetItem();
        });
        _personage.gameObject.SetActive(false);
    }

    public override void ShowPersonageFace()
    {
        _personage.gameObject.SetActive(true);
    }

    public void HidePersonage()
    {
        _personage.gameObject.SetActive(false);
    }

    public float GetLooseMoveDistance(int ropeIndex) 
    {
        return _ropeItems[ropeIndex].LooseMoveDistance;
    }

    /// <summary>
    /// Reads the first rope only, so the list must not be empty.
    /// </summary>
    public float GetWinMoveDistance()
    {
        return _ropeItems[0].WinMoveDistance;
    }

    public void ShowEvils(int currentRopeIndex) 
    {
        _ropeItems.ForEach((ClimberRopeItem rope) => 
        {
            // The picked rope keeps its current state; every other rope switches from rope to
            // cave.
            if(rope.Index != currentRopeIndex)
            {
                rope.ShowEvilCave();
            }
        });
    }

    public void BlinkArrows() 
    {
        _ropeItems.ForEach((ClimberRopeItem item) => 
        {
            item.BlinkArrow();
        });
    }

    public void HideArrows()
    {
        _ropeItems.ForEach((ClimberRopeItem item) => 
        {
            item.HideArrow();
        });
    }
}
