using System;
using UnityEngine;

/// <summary>
/// Icone et texte centrés ensemble.
/// </summary>
public class IconAndTextCenter : MonoBehaviour
{
    public void SetIconAndText(Sprite pIcon, Vector2 pIconSize, string pText, int pMaxWidth)
    {
        throw new NotImplementedException();
    }
}
