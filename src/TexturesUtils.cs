using System;
using UnityEngine;

/// <summary>
/// Chargement de textures.
/// </summary>
public static class TexturesUtils
{
    public static Sprite SpriteFromFile(string pPath)
    {
        throw new NotImplementedException();
    }
}
