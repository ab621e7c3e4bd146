using SimpleJSON;

/// <summary>
/// Média d'une fiche (élément de "medias" : {"url", "type", "credits"}).
/// </summary>
public class MediaInfo
{
    /// <summary>Nom ou url du fichier du média</summary>
    public string Url { get; private set; }

    public MediaInfo(JSONNode pNode)
    {
        Url = pNode[FicheServiceBaseData.Medias_URL.Value].Value;
    }
}
