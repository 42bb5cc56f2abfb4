using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reel of the bonus slot: a wrapped column of symbols scrolled down each frame, which stops
/// on the asked symbol once its stop delay has passed.
/// </summary>
public class SimpleSlotReel : MonoBehaviour
{
	public float RotationPerFrame { get; set; }
	public Vector2 SymbolSize { get; set; }
	public Action OnStopComplete { get; set; }

	private readonly List<GameObject> _symbols = new List<GameObject>();

	// Scrolled distance; the symbol at index offset / SymbolSize.y is in the window.
	private float _offset;
	private bool _rotation;
	private int _stopItemID = -1;

	private UTimer _startTimer;
	private UTimer _stopTimer;

	private void OnDestroy()
	{
		UTimer.RemoveTimer(_startTimer);
		UTimer.RemoveTimer(_stopTimer);
	}

	public void RemoveChildren()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
			Destroy(transform.GetChild(i).gameObject);
		_symbols.Clear();
	}

	public void CreateSymbols(List<SimpleSlotSymbolData> symbols)
	{
		symbols.ForEach(data => _symbols.Add(Instantiate(data.prefab, transform)));
		_offset = 0;
		PlaceSymbols();
	}

	public void Rotate(float startDelay)
	{
		UTimer.RemoveTimer(_startTimer);
		_stopItemID = -1;
		_symbols.ForEach(symbol =>
		{
			SetColor(symbol, Color.white);
			var blink = symbol.GetComponentInChildren<Blink>();
			if (blink != null)
				blink.StopBlink(true);
		});
		_startTimer = UTimer.SetTimeout(() => _rotation = true, startDelay);
	}

	/// <summary>
	/// After stopDelay the reel keeps scrolling until symbol id reaches the window, then stops
	/// there exactly.
	/// </summary>
	public void ShowItem(int id, float stopDelay)
	{
		UTimer.RemoveTimer(_stopTimer);
		_stopTimer = UTimer.SetTimeout(() => _stopItemID = id, stopDelay);
	}

	public void PlayWinAnimation()
	{
		var blink = CurrentSymbol.GetComponentInChildren<Blink>();
		if (blink != null)
			blink.PlayBlink();
	}

	/// <summary>
	/// Dims the symbol in the window.
	/// </summary>
	public void PlayLooseAnimation()
	{
		SetColor(CurrentSymbol, Color.gray);
	}

	private void Update()
	{
		if (!_rotation || _symbols.Count == 0)
			return;

		float length = SymbolSize.y * _symbols.Count;
		float next = _offset + RotationPerFrame;
		if (_stopItemID != -1)
		{
			// The stop position is reached when this step passes it (also across the wrap).
			float target = _stopItemID * SymbolSize.y;
			if (target < _offset)
				target += length;
			if (next >= target)
			{
				_rotation = false;
				_offset = _stopItemID * SymbolSize.y;
				PlaceSymbols();
				if (OnStopComplete != null)
					OnStopComplete();
				return;
			}
		}
		_offset = next % length;
		PlaceSymbols();
	}

	private GameObject CurrentSymbol
	{
		get
		{
			int index = (int)Mathf.Round(_offset / SymbolSize.y) % _symbols.Count;
			return _symbols[index];
		}
	}

	/// <summary>
	/// Symbol i sits i cells above the window, minus the scrolled distance, wrapped to the column.
	/// </summary>
	private void PlaceSymbols()
	{
		float length = SymbolSize.y * _symbols.Count;
		for (int i = 0; i < _symbols.Count; i++)
		{
			float y = (i * SymbolSize.y - _offset) % length;
			if (y < 0)
				y += length;
			_symbols[i].transform.localPosition = new Vector3(0, y, 0);
		}
	}

	private static void SetColor(GameObject symbol, Color color)
	{
		foreach (var sprite in symbol.GetComponentsInChildren<SpriteRenderer>())
			sprite.color = color;
	}
}
