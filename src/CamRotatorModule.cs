using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de rotation automatique de la caméra.
/// </summary>
public class CamRotatorModule : MonoBehaviour, IModule
{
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
