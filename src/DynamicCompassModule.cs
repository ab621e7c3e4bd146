using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module de la boussole dynamique.
/// </summary>
public class DynamicCompassModule : MonoBehaviour, IModule
{
    /// <summary>Zone d'écran occupée par la boussole</summary>
    public void SetGeometry(Rect pRect)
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
