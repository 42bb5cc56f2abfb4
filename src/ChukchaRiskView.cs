using System.Collections.Generic;
using SlotCore;
using TMPro;
using UnityEngine;

/// <summary>
/// Chukcha's fishing view: its own canvas, the prize table (2, 5, 10, 15) whose entry lights up
/// when a hole pays it, and the totem's eyes that open for the second round.
/// </summary>
public class ChukchaRiskView : ThimblesBaseRiskView
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private List<TextMeshPro> _prizeTexts;
    [SerializeField] private List<SpriteRenderer> _prizeHighlights;
    [SerializeField] private GameObject _columnEyes;

    public void ShowCanvas()
    {
        _canvas.enabled = true;
        _columnEyes.SetActive(false);
        _prizeHighlights.ForEach(highlight => highlight.enabled = false);
    }

    public void HideCanvas()
    {
        _canvas.enabled = false;
    }

    public void SetPrizes(int[] prizes)
    {
        for (int i = 0; i < prizes.Length && i < _prizeTexts.Count; i++)
            _prizeTexts[i].text = "x" + prizes[i];
    }

    /// <summary>
    /// Lights the table entry of the prize just caught and dims the others.
    /// </summary>
    public void HighlightPrizeItem(int index)
    {
        for (int i = 0; i < _prizeHighlights.Count; i++)
            _prizeHighlights[i].enabled = i == index;
    }

    public void ShowColumnEyes()
    {
        _columnEyes.SetActive(true);
    }
}
