/*
 * A small reel slot. Awake configures each reel and builds its symbols from the symbol config.
 * Spin starts the reels one after another, schedules each to stop on its given symbol id, and
 * counts the stops down. When the last reel stops, it scores the result, plays win or lose
 * animations and passes the prize to the caller's handler.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SimpleSlot : MonoBehaviour
{
    [SerializeField]
    private List<SimpleSlotReel> _reels;
    [SerializeField]
    private Vector2 _symbolSize;
    [SerializeField]
    private List<SimpleSlotSymbolData> _symbolsConfig;
    [SerializeField]
    private float _stopLineDelay = 1.5f;
    [SerializeField]
    private float _startLineDelay = 0.5f;
    [SerializeField]
    private float _rotationPerFrame = .09f;

    public event Action OnReelStoped;

    private bool _isSpinning;
    /// <summary>
    /// Stored per spin and called once when the last reel stops.
    /// </summary>
    private Action<int> _spinCompleteHandler;
    private List<int> _currentPrizeIDs;
    /// <summary>
    /// Number of reels still turning; the spin ends when it reaches 0.
    /// </summary>
    private int _reelCountdown;

    public List<SimpleSlotSymbolData> SymbolsConfig => this._symbolsConfig;
    public int ReelsAmount => this._reels == null ? 0 : this._reels.Count;

    private void Awake()
    {
        this._reels.ForEach(reel =>
        {
            reel.RotationPerFrame = this._rotationPerFrame;
            reel.SymbolSize = this._symbolSize;
            reel.RemoveChildren();
            reel.CreateSymbols(this._symbolsConfig);
        }
        );
    }

    public void Spin(List<int> prizeIDs, Action<int> completeHandler)
    {
        // A rejected call never invokes the handler.
        if (this._isSpinning || prizeIDs.Count != this._reels.Count) return;

        this._isSpinning = true;
        this._currentPrizeIDs = prizeIDs;
        this._spinCompleteHandler = completeHandler;
        this._reelCountdown = this._reels.Count;

        this._reels.ForEach(reel => reel.OnStopComplete = OnReelStopComplete);
        // Reel i starts after i times _startLineDelay; IndexOf returns the first match, so one
        // reel listed twice would share a delay.
        this._reels.ForEach(reel => reel.Rotate(this._reels.IndexOf(reel) * this._startLineDelay));

        for (int i = 0; i < this._reels.Count; i++)
        {
            // With the default 1.5 s, reels stop at 1.5, 3.0 and 4.5 s.
            this._reels[i].ShowItem(prizeIDs[i], ((i + 1) * this._stopLineDelay));
        }
    }

    private void OnReelStopComplete()
    {
        --this._reelCountdown;
        if (this.OnReelStoped != null)
            this.OnReelStoped();
        if (this._reelCountdown > 0) return;

        var slotSymbolsAmount = new List<int>();
        for (int i = 0; i < this._symbolsConfig.Count; i++)
        {
            slotSymbolsAmount.Add(0);
        }

        // Each prize id must be a valid index into the symbol config.
        this._currentPrizeIDs.ForEach(prizeId => ++slotSymbolsAmount[prizeId]);

        int equalSymbolID = -1;
        int equalAmount = 0;
        // Takes the lowest symbol id seen more than once. Example: [2,0,2] gives symbol 2 twice,
        // so the prize is its doubleWin. A count of 4 or more pays 0.
        for (int i = 0; i < slotSymbolsAmount.Count; i++)
        {
            if (slotSymbolsAmount[i] > 1)
            {
                equalSymbolID = i;
                equalAmount = slotSymbolsAmount[i];
                break;
            }
        }

        int prize = equalAmount == 2 ?
          this._symbolsConfig[equalSymbolID].doubleWin :
          equalAmount == 3 ? this._symbolsConfig[equalSymbolID].tripleWin : 0;

        // Reel animations play only on a win.
        if(prize > 0)
        {
            for(int i = 0; i < this._currentPrizeIDs.Count; i++)
            {
                if(this._currentPrizeIDs[i] == equalSymbolID)
                    this._reels[i].PlayWinAnimation();
                else
                    this._reels[i].PlayLooseAnimation();
            }
        }

        // The handler runs before _isSpinning is cleared, so a Spin called from inside it is
        // ignored.
        this._spinCompleteHandler(prize);
        this._isSpinning = false;
    }
}
