using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base des modules activés par la configuration : les membres d'IModule, sans effet par défaut.
/// </summary>
public abstract class BaseModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Setup is the only member a module must write. The others do nothing by default.
    /// </summary>
    public abstract IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr");

    public virtual void Activate()
    {
    }

    public virtual void Deactivate()
    {
    }

    /// <summary>
    /// Returns false by default, meaning the mode is not handled.
    /// </summary>
    public virtual bool SetMode(int pMode)
    {
        return false;
    }

    public virtual void UpdateLanguage()
    {
    }

    public virtual void UpdateModule()
    {
    }
}
