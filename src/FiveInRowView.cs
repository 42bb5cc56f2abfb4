/*
 * Fills the icon slots of a five-in-a-row popup with the winning sprites and fades the popup in.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using SlotCore;

public class FiveInRowView : BaseSuperAnimation
{
    [SerializeField] List<SpriteRenderer> icons;

    public void Show(Sprite[] winSprites)
    {
        // winSprites needs at least icons.Count entries, or the index throws.
        for (int i = 0; i < icons.Count; i++)
        {
            icons[i].sprite = winSprites[i];
        }
        StartAnimation();
    }

    protected override void Close()
    {
        base.Close();
        // The event is sent as soon as the close fade starts, not when it ends.
        GameEvents.Dispatch(GameEvents.ON_FIVE_IN_RAW_COMPLETE, null, true);
    }
}
