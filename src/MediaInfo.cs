using System;
using SimpleJSON;

/// <summary>
/// Média d'une fiche (élément de "medias").
/// </summary>
public class MediaInfo
{
    public MediaInfo(JSONNode pNode)
    {
        throw new NotImplementedException();
    }
}
