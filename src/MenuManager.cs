using System;
using UnityEngine;

/// <summary>
/// Base des managers de menus : navigation par url et création des menus.
/// </summary>
public abstract class MenuManager : MonoBehaviour
{
    #region Properties
    /// <summary>Url courante</summary>
    public string CurrentUrl { get; set; }

    /// <summary>Url de départ de la navigation</summary>
    public string StartArbo
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Parent des menus et items inutilisés</summary>
    public Transform Trash
    {
        get { throw new NotImplementedException(); }
    }
    #endregion

    #region Navigation
    public virtual void Setup()
    {
        throw new NotImplementedException();
    }

    public virtual void NavigateTo(string pUrl)
    {
        throw new NotImplementedException();
    }

    public virtual void NavigateTo(DataNode pNode)
    {
        throw new NotImplementedException();
    }

    public virtual void UpdateLanguage()
    {
        throw new NotImplementedException();
    }
    #endregion

    /// <summary>
    /// Crée le menu de template pTemplate pour la donnée pNode (qui peut être null), avec le style pStyle.
    /// </summary>
    public IMenu<InfosEnum, InfosEnum> CreateMenu(DataNode pNode, Transform pParent, string pTemplate, string pStyle)
    {
        throw new NotImplementedException();
    }
}
