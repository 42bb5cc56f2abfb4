using System;
using System.Collections.Generic;
using Holoville.HOTween;
using SlotCore;
using UnityEngine;

/// <summary>
/// Fairy Land's view: the fairy jumps from leaf to leaf over the zones (the leaves are listed
/// zone by zone, LeavesPerZone each, zone 0 being the start); each zone's prize item shows the
/// zone's prize; after the last zone she jumps to the final place and the dark with the eyes
/// of the second round opens, lit by the flashlight.
/// </summary>
public class FairyLand2RiskView : ThimblesBaseRiskView
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private List<FairyLandLeaf> _leaves;
    [SerializeField] private int _leavesPerZone = 3;
    [SerializeField] private Transform _fairy;
    [SerializeField] private Transform _finalPosition;
    [SerializeField] private float _jumpDuration = 0.6f;
    [SerializeField] private Sprite _leafSprite;
    [SerializeField] private Sprite _leafLooseSprite;
    [SerializeField] private SpriteRenderer _flashLight;
    [SerializeField] private GameObject _promo;

    public override void AddItemsClickHandler(Action<ThimbleItem> handler)
    {
        _leaves.ForEach(leaf => leaf.AddClickHandler(handler));
    }

    public override void RemoveItemsClickHandler(Action<ThimbleItem> handler)
    {
        _leaves.ForEach(leaf => leaf.RemoveClickHandler(handler));
    }

    public void ShowCanvas()
    {
        _canvas.enabled = true;
    }

    public void HideCanvas()
    {
        _canvas.enabled = false;
    }

    /// <summary>
    /// Every leaf afloat again, the zones' prizes hidden, and the flashlight and the promo off.
    /// </summary>
    public void InitLeafPositions()
    {
        _leaves.ForEach(leaf => leaf.GetComponent<SpriteRenderer>().sprite = _leafSprite);
        _thimbleItemsList.ForEach(item => item.gameObject.GetComponentInChildren<TMPro.TextMeshPro>(true).gameObject.SetActive(false));
        _flashLight.enabled = false;
        _promo.SetActive(false);
    }

    private FairyLandLeaf Leaf(int zone, int leaf)
    {
        return _leaves[zone * _leavesPerZone + leaf];
    }

    /// <summary>
    /// Puts the fairy on that leaf at once.
    /// </summary>
    public void SetActiveZoneLeaf(int zone, int leaf)
    {
        if (zone * _leavesPerZone + leaf < _leaves.Count)
            _fairy.position = Leaf(zone, leaf).transform.position;
    }

    public void DeactivateTouches()
    {
        _leaves.ForEach(leaf => leaf.SetState(false));
    }

    public void ActivateTouches(int zone)
    {
        for (int i = 0; i < _leavesPerZone && zone * _leavesPerZone + i < _leaves.Count; i++)
            Leaf(zone, i).SetState(true);
    }

    /// <summary>
    /// The fairy jumps from her zone to the leaf of the next zone, or to the final place after
    /// the last zone, then calls back.
    /// </summary>
    public void JumpToPosition(int fromZone, int leaf, Action done)
    {
        int index = (fromZone + 1) * _leavesPerZone + leaf;
        Vector3 target = index < _leaves.Count ? _leaves[index].transform.position : _finalPosition.position;
        HOTween.To(_fairy, _jumpDuration, new TweenParms().Prop("position", target).OnComplete(() => done()));
    }

    public void ShowLeafLoose(int zone, int leaf)
    {
        Leaf(zone, leaf).GetComponent<SpriteRenderer>().sprite = _leafLooseSprite;
    }

    public void ShowLeafPrize(int zone, int leaf, int prize)
    {
        _thimbleItemsList[zone].ShowPrize(prize);
    }

    public override void StartSuperGame()
    {
        base.StartSuperGame();
        _promo.SetActive(true);
    }

    public void SetFlashLight(int index)
    {
        _flashLight.transform.position = _secondRoundItemsList[index].transform.position;
        _flashLight.enabled = true;
    }

    public void HidePromo()
    {
        _promo.SetActive(false);
    }
}
