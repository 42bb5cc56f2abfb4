/*
 * Serializable slot symbol setup: prefab, selection chance, and payouts for one, two or three
 * matches.
 */
using System;
using UnityEngine;

[Serializable]
public struct SimpleSlotSymbolData {
    public GameObject prefab;
    public float chance;
    public int tripleWin;
    public int doubleWin;
    public int singleWin;
}
