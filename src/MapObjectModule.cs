using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base des modules de la carte qui gèrent les objets 3D d'un type de MapObject :
/// Setup les crée sous l'objet du module, puis le module les montre, les cache et change leur mode.
/// </summary>
public abstract class MapObjectModule : AMapModule
{
    #region Members
    /// <summary>Objets de la carte gérés par le module</summary>
    private readonly List<MapObject> mObjects = new List<MapObject>();
    #endregion

    /// <summary>Vrai si le module gère ce type d'objet</summary>
    protected abstract bool Holds(MapObject pObject);

    public override IEnumerator Setup(Style pStyle, List<DataNode> pNode, string pLanguage = "fr")
    {
        foreach (DataNode lNode in pNode)
        {
            MapObject lObject = lNode.MapObject;
            if (lObject == null || !Holds(lObject))
            {
                continue;
            }
            try
            {
                lObject.CreateGameObject(this, pLanguage).transform.SetParent(transform, true);
                lObject.RefModule = this;
                mObjects.Add(lObject);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Erreur à la création de l'objet 3D de " + lNode.Url + " : " + e.Message);
            }
        }
        yield return null;
    }

    /// <summary>Applique le mode à tous les objets du module</summary>
    public override bool SetMode(int pMode)
    {
        mObjects.ForEach(o => o.SetMode(pMode));
        return true;
    }

    /// <summary>Met l'objet de la donnée en mode actif (sélectionné)</summary>
    public override bool Select(DataNode pNode)
    {
        return Apply(pNode, o => o.SetMode((int)eGameMode.Active));
    }

    /// <summary>Remet l'objet de la donnée en mode normal</summary>
    public override bool Unselect(DataNode pNode)
    {
        return Apply(pNode, o => o.SetMode(0));
    }

    public override bool Show(DataNode pNode)
    {
        return Apply(pNode, o => o.Show());
    }

    public override bool Hide(DataNode pNode)
    {
        return Apply(pNode, o => o.Hide());
    }

    /// <summary>Montre les objets des données de la liste, ou tous</summary>
    public override bool ShowAll(List<DataNode> pAllNode = null)
    {
        mObjects.FindAll(o => pAllNode == null || pAllNode.Contains(o.Data)).ForEach(o => o.Show());
        return true;
    }

    /// <summary>Cache les objets des données de la liste, ou tous</summary>
    public override bool HideAll(List<DataNode> pAllNode = null)
    {
        mObjects.FindAll(o => pAllNode == null || pAllNode.Contains(o.Data)).ForEach(o => o.Hide());
        return true;
    }

    /// <summary>Cache les objets des données hors de la liste, sans toucher aux autres</summary>
    public override bool HideAllExcept(List<DataNode> pAllNode)
    {
        mObjects.FindAll(o => !pAllNode.Contains(o.Data)).ForEach(o => o.Hide());
        return true;
    }

    /// <summary>Applique pAction à l'objet de la donnée s'il est géré par le module</summary>
    private bool Apply(DataNode pNode, System.Action<MapObject> pAction)
    {
        if (pNode == null || !mObjects.Contains(pNode.MapObject))
        {
            return false;
        }
        pAction(pNode.MapObject);
        return true;
    }
}
