/*
 * Enumerations for tile flags, collider kinds, tile collider shapes and autotiling modes.
 * eTileFlags and eAutotilingMode are bit flags, so their values combine with bitwise OR.
 */
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    /// <summary>
    /// Each value after None takes its own bit (1, 2, 4, 8), so Rot90 | FlipH is 10.
    /// </summary>
    [System.Flags]
    public enum eTileFlags
    {
        None  = 0,
        Updated = (1 << 0),
        Rot90 = (1 << 1),
        FlipV = (1 << 2),
        FlipH = (1 << 3),
    }
    public enum eColliderType
    {
        None = 0,
        _2D = 1,
        _3D = 2,
    }
    public enum e2DColliderType
    {
        EdgeCollider2D = 0,
        PolygonCollider2D = 1,
    }
    public enum eTileCollider
    {
        None = 0,
        Full = 1,
        Polygon = 2,
    }

    [System.Flags]
    public enum eAutotilingMode
    {
        Self = (1 << 0),
        Other = (1 << 1),
        Group = (1 << 2),
        EmptyCells = (1 << 3),
        TilemapBounds = (1 << 4),
    }
}
