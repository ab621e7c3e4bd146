using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Module des états d'ouverture (ouvert / fermé) des équipements : lit le fichier du flux donné par la config
/// ("other" / "open_close_url", {"&lt;id de l'équipement&gt;": "OPEN" | "CLOSED"}) au démarrage et à chaque ouverture d'une SimpleListMenu (Load).
/// </summary>
public class OpenCloseModule : BaseModule
{
    #region Consts
    private const int cTimeout = 10;
    #endregion

    #region Members
    private readonly Dictionary<string, OpenState> mStates = new Dictionary<string, OpenState>();
    #endregion

    /// <summary>Etat d'ouverture</summary>
    public enum OpenState
    {
        OPEN,
        CLOSED
    }

    /// <summary>Etat d'ouverture de la donnée pId, s'il est connu</summary>
    public bool GetInfoIfExists(string pId, out OpenState pState)
    {
        return mStates.TryGetValue(pId ?? "", out pState);
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        yield return Load();
    }
    #endregion

    /// <summary>Remplace les états par ceux du fichier (relus à l'ouverture d'une SimpleListMenu) ; en cas d'échec, garde les derniers</summary>
    public IEnumerator Load()
    {
        string lUrl = Config.Root["other"]["open_close_url"];
        using (UnityWebRequest lRequest = UnityWebRequest.Get(lUrl))
        {
            lRequest.timeout = cTimeout;
            yield return lRequest.SendWebRequest();
            if (lRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.LogWarning("États d'ouverture indisponibles (" + lUrl + ") : " + lRequest.error);
                yield break;
            }
            JSONNode lRoot = JSON.Parse(lRequest.downloadHandler.text);
            mStates.Clear();
            for (int i = 0; i < lRoot.Count; i++)
            {
                OpenState lState;
                if (Enum.TryParse(lRoot[i].Value, out lState))
                {
                    mStates[lRoot[i].Key] = lState;
                }
            }
        }
    }
}
