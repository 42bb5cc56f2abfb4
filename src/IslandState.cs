/*
 * Serializable position and uniform scale for placing an island in 2D space.
 */
using System;
using UnityEngine;

[Serializable]
public struct IslandState {
    public Vector2 position;
    public float scale;
}
