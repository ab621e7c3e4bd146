using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module des états d'ouverture (ouvert / fermé) des données.
/// </summary>
public class OpenCloseModule : MonoBehaviour, IModule
{
    /// <summary>Etat d'ouverture</summary>
    public enum OpenState
    {
        OPEN
    }

    /// <summary>Etat d'ouverture de la donnée pId, s'il est connu</summary>
    public bool GetInfoIfExists(string pId, out OpenState pState)
    {
        throw new NotImplementedException();
    }

    #region IModule
    public IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        throw new NotImplementedException();
    }

    public void Activate()
    {
        throw new NotImplementedException();
    }

    public void Deactivate()
    {
        throw new NotImplementedException();
    }

    public bool SetMode(int pMode)
    {
        throw new NotImplementedException();
    }

    public void UpdateLanguage()
    {
        throw new NotImplementedException();
    }

    public void UpdateModule()
    {
        throw new NotImplementedException();
    }
    #endregion
}
