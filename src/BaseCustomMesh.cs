/*
 * Declares icon rotation modes and indices for position, scale and color channels; Count, ten, is
 * the number of channel indices.
 */
using UnityEngine;
using UnityEngine.Rendering;


public enum HogIconsType
{
    Normal,
    Rotate90,
    Rotate180,
    Rotate270,
    RandomRotation
}



public enum CustomParam
{
    PosX = 0,
    PosY,
    PosZ,
    ScaleX,
    ScaleY,
    ScaleZ,
    ColorR,
    ColorG,
    ColorB,
    ColorA,
    Count
}
