using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Visionneuse des médias d'une fiche.
/// </summary>
public class ImageViewer : MonoBehaviour
{
    public void SetItems(List<MediaInfo> pMedias, Style pStyle)
    {
        throw new NotImplementedException();
    }
}
