using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de téléchargement des données d'une fiche (vers l'application compagnon).
/// </summary>
public class DownloadModule : MonoBehaviour, IModule
{
    public void SetData(DataNode pNode)
    {
        throw new NotImplementedException();
    }

    public void UnsetData(DataNode pNode)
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
