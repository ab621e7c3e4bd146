using System;
using UnityEngine;

/// <summary>
/// Construction de l'objet 3D d'une trace.
/// </summary>
public static class TrackBuilder
{
    public static GameObject CreateTrack(Track pTrack, Style pStyle)
    {
        throw new NotImplementedException();
    }
}
