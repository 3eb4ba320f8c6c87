/*
 * Enumerations of color blend modes and paint modes. eBlendMode.None is -1, so AlphaBlending is 0.
 */
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public enum eBlendMode
    {
        None = -1,
        AlphaBlending,
        Additive,
        Subtractive,
        Multiply,
        Divide,
    }

    public enum eTileColorPaintMode
    {
        Tile = 0,
        Vertex = 1,
    }
}
