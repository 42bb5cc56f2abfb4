using SlotCore;
using UnityEngine;

/// <summary>
/// Sweet Life's view: its own canvas, the bear waiting in the middle until a hive is picked, and
/// the barrels of the second round with their arrows.
/// </summary>
public class SweetLifeRiskView : ThimblesBaseRiskView
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private SweetLifePersonage _personage;

    public void ShowCanvas()
    {
        _canvas.enabled = true;
    }

    public void ShowPersonage()
    {
        _personage.gameObject.SetActive(true);
        _personage.ShowIdle();
    }

    public void HidePersonage()
    {
        _personage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every second-round item must be a SweetLifeBarrelItem.
    /// </summary>
    public void HideArrows()
    {
        _secondRoundItemsList.ForEach(item => ((SweetLifeBarrelItem)item).HideArrow());
    }
}
