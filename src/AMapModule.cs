/*
 * Defines the shared contract for map modules as a MonoBehaviour implementing IModule. Subclasses
 * supply setup, mode switching and per-node select, show and hide. The base class turns
 * activation, preview and view, and bulk selection into calls on those abstract members.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract base module of any module it regroups the common functions.
/// </summary>
public abstract class AMapModule : MonoBehaviour, IModule
{
    public abstract IEnumerator Setup(Style pStyle, List<DataNode> pNode, string pLanguage = "fr");

    public abstract bool SetMode(int pMode);
    public abstract bool Select(DataNode pNode);
    public abstract bool Unselect(DataNode pNode);
    public abstract bool Show(DataNode pNode);
    public abstract bool ShowAll(List<DataNode> pAllNode = null);
    public abstract bool Hide(DataNode pNode);
    public abstract bool HideAll(List<DataNode> pAllNode = null);
    public abstract bool HideAllExcept(List<DataNode> pAllNode);

    public virtual void UpdateModule() { }

    public virtual void Activate()
    {
        gameObject.SetActive(true);
    }

    public virtual void Deactivate()
    {
        // HideAll is called with no list before the GameObject is disabled, so what a null list
        // hides is decided by each subclass.
        HideAll();
        gameObject.SetActive(false);
    }

    public virtual void UpdateLanguage() { }

    public virtual bool Preview()
    {
        // Preview and View only cast an eGameMode value to int and return whatever SetMode
        // reports.
        return SetMode((int)eGameMode.Preview);
    }

    public virtual bool View()
    {
        return SetMode((int)eGameMode.Active);
    }

    /// <summary>
    /// The result of each Select or Unselect call is ignored, and a null list is a no-op, so the
    /// bulk methods always return true.
    /// </summary>
    public virtual bool SelectAll(List<DataNode> pAllNode = null)
    {
        if (pAllNode != null)
        {
            for (int i = 0; i < pAllNode.Count; i++)
            {
                Select(pAllNode[i]);
            }
        }
        return true;
    }
    public virtual bool UnselectAll(List<DataNode> pAllNode = null)
    {
        if (pAllNode != null)
        {
            for (int i = 0; i < pAllNode.Count; i++)
            {
                Unselect(pAllNode[i]);
            }
        }
        return true;
    }

}
