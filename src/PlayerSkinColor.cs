using System;
using UnityEngine;

/// <summary>
/// An unlocked skin colour as GameProgress saves it: plain fields, which the serializer's binder
/// admits, rather than a Color.
/// </summary>
[Serializable]
public class PlayerSkinColor
{
    public float r;
    public float g;
    public float b;
    public float a;

    public static explicit operator PlayerSkinColor(Color color)
    {
        return new PlayerSkinColor { r = color.r, g = color.g, b = color.b, a = color.a };
    }
}
