using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Module des points de vue de caméra par url : config "camera"."points_of_view", url de la donnée vers
/// le point "(x,y,z)" du monde que la caméra centre (à la distance de point de vue, cf. Track).
/// </summary>
public class POVModule : BaseModule
{
    #region Members
    private readonly Dictionary<string, Vector3> mPOVs = new Dictionary<string, Vector3>();
    #endregion

    /// <summary>Position de caméra définie pour l'url pUrl, si elle existe</summary>
    public bool GetPosForURL(string pUrl, out Vector3 pPosition)
    {
        return mPOVs.TryGetValue(pUrl, out pPosition);
    }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        mPOVs.Clear();
        JSONNode lPOVs = Config.Root["camera"]["points_of_view"];
        for (int i = 0; i < lPOVs.Count; i++)
        {
            mPOVs[lPOVs[i].Key] = Utils.Str2Vec4(lPOVs[i]);
        }
        yield break;
    }
    #endregion
}
