using System;
using System.Collections;
using System.Collections.Generic;
using SlotCore;
using TMPro;
using UnityEngine;

/// <summary>
/// Fruit Cocktail's gamble view: a three-line fruit slot, a roulette of fruit cells whose light
/// runs until it is told the prize, the attempts left and a win text per slot line that counts
/// into the total.
/// </summary>
public class FruitCocktailRiskView : ThimblesBaseRiskView
{
    [SerializeField] private FruitCocktailSlot _slot;
    [SerializeField] private List<SpriteRenderer> _rouletteCells;
    [SerializeField] private List<int> _rouletteIds;
    [SerializeField] private SpriteRenderer _blackScreen;
    [SerializeField] private float _rouletteStepDuration = 0.1f;
    [SerializeField] private TextMeshPro _textAttempts;
    [SerializeField] private List<TextMeshPro> _slotWinTexts;

    private int _rouletteCell;
    private int _rouletteTarget = -1;
    private bool _rouletteRunning;
    private Action _rouletteDone;

    public override void StartGame()
    {
        base.StartGame();
        _slotWinTexts.ForEach(text => text.text = string.Empty);
    }

    public void RotateSlot()
    {
        _slot.Rotate();
    }

    public void StopSlot(List<int> prizeIDs, Action onComplete)
    {
        _slot.Stop(prizeIDs, onComplete);
    }

    public void PlayRoulette()
    {
        _blackScreen.enabled = false;
        _rouletteTarget = -1;
        if (!_rouletteRunning)
            StartCoroutine(RunRoulette());
    }

    /// <summary>
    /// The light stops on the next cell of that fruit (or of the black screen), then calls back.
    /// </summary>
    public void ShowRoulettePrize(int id, Action onComplete)
    {
        _rouletteDone = onComplete;
        _rouletteTarget = id;
    }

    private IEnumerator RunRoulette()
    {
        _rouletteRunning = true;
        while (true)
        {
            _rouletteCell = (_rouletteCell + 1) % _rouletteCells.Count;
            for (int i = 0; i < _rouletteCells.Count; i++)
                _rouletteCells[i].enabled = i == _rouletteCell;
            if (_rouletteTarget != -1 && _rouletteIds[_rouletteCell] == _rouletteTarget)
                break;
            yield return new WaitForSeconds(_rouletteStepDuration);
        }
        _rouletteRunning = false;
        _blackScreen.enabled = _rouletteTarget == (int)CocktailId.BlackScreen;
        _rouletteDone();
    }

    public void SetAttempts(string text)
    {
        _textAttempts.text = text;
    }

    /// <summary>
    /// line -1 is a round without a match: nothing is written.
    /// </summary>
    public void SetSlotWinText(int line, string text)
    {
        if (line >= 0)
            _slotWinTexts[line].text = text;
    }

    /// <summary>
    /// The line's prize drains into the total in about 20 steps of 0.1 s, then calls back.
    /// </summary>
    public void PlayWinTextAnimation(int line, int prize, int totalBefore, Action onComplete)
    {
        StartCoroutine(WinTextAnimation(line, prize, totalBefore, onComplete));
    }

    private IEnumerator WinTextAnimation(int line, int prize, int total, Action onComplete)
    {
        int step = Mathf.Max(prize / 20, 1);
        while (line >= 0 && prize > 0)
        {
            int part = Mathf.Min(step, prize);
            prize -= part;
            total += part;
            _slotWinTexts[line].text = prize.ToString();
            _textWin.text = total.ToString();
            yield return new WaitForSeconds(0.1f);
        }
        if (line >= 0)
            _slotWinTexts[line].text = string.Empty;
        onComplete();
    }
}
