using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module du point "Vous êtes ici" (position de la table, Config.Other.TabCoord en Lambert-93).
/// </summary>
public class YouAreHerePOI : BaseModule
{
    /// <summary>Position du point dans le monde 3D</summary>
    public Vector3 WorldCoordinates { get; private set; }

    #region IModule
    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        WorldCoordinates = BaseApplication.GetInstance().CoordSystem.GPSToWorld(Config.Other.TabCoord);
        yield break;
    }
    #endregion
}
