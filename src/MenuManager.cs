using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base des managers de menus : navigation par url et création des menus.
/// </summary>
public abstract class MenuManager : MonoBehaviour
{
    #region Members
    private Transform mTrash;
    #endregion

    #region Properties
    /// <summary>Url courante</summary>
    public string CurrentUrl { get; set; }

    /// <summary>Url de départ de la navigation</summary>
    public string StartArbo
    {
        get { return "/"; }
    }

    /// <summary>Parent caché des menus et items mis de côté</summary>
    public Transform Trash
    {
        get
        {
            if (mTrash == null)
            {
                GameObject lTrash = new GameObject("Trash");
                lTrash.AddComponent<RectTransform>();
                lTrash.transform.SetParent(transform, false);
                lTrash.SetActive(false);
                mTrash = lTrash.transform;
            }
            return mTrash;
        }
    }
    #endregion

    #region Navigation
    public abstract void Setup();

    public abstract void NavigateTo(string pUrl);

    public void NavigateTo(DataNode pNode)
    {
        NavigateTo(pNode.Url);
    }

    public abstract void UpdateLanguage();
    #endregion

    /// <summary>
    /// Crée le menu de template pTemplate pour la donnée pNode (qui peut être null) sous pParent,
    /// avec le style de la donnée, à défaut le style nommé pStyle.
    /// </summary>
    public IMenu<InfosEnum, InfosEnum> CreateMenu(DataNode pNode, Transform pParent, string pTemplate, string pStyle)
    {
        GameObject lGO;
        IMenu<InfosEnum, InfosEnum> lMenu = (IMenu<InfosEnum, InfosEnum>)Utils.CreateObjectWithInterface(pTemplate, typeof(IMenu<InfosEnum, InfosEnum>), out lGO);
        if (lMenu != null)
        {
            Style lStyle = pNode != null && pNode.Behaviour.MainStyle != null ? pNode.Behaviour.MainStyle : Style.GetStyle(pStyle);
            lMenu.Init(pNode, pParent, lStyle);
        }
        return lMenu;
    }

    /// <summary>
    /// Objet de la carte de pNode (s'il en a un), dans son propre groupe de Disp3D dès la création de son menu (KeepOnMap) :
    /// montré, sélectionné et vu par la caméra quand son menu s'ouvre, le précédent fermé (pShow), désélectionné, caché et hors de son groupe quand il se ferme.
    /// </summary>
    protected void ShowOnMap(DataNode pNode, bool pShow)
    {
        AMapModule lModule = MapModule(pNode);
        if (lModule == null)
        {
            return;
        }
        if (pShow)
        {
            lModule.Show(pNode);
            lModule.Select(pNode);
            CenterCameraOn(pNode);
        }
        else
        {
            lModule.Unselect(pNode);
            lModule.Hide(pNode);
            BaseApplication.GetInstance().Disp3D.RemoveGroup(pNode.Url, new List<DataNode> { pNode });
        }
    }

    /// <summary>L'objet de la carte de pNode dans son propre groupe de Disp3D : les menus qui se ferment le laissent (Disp3D.HideData)</summary>
    protected void KeepOnMap(DataNode pNode)
    {
        if (MapModule(pNode) != null)
        {
            BaseApplication.GetInstance().Disp3D.AddGroup(pNode.Url, new List<DataNode> { pNode });
        }
    }

    private static AMapModule MapModule(DataNode pNode)
    {
        return pNode != null && pNode.MapObject != null ? pNode.MapObject.RefModule : null;
    }

    /// <summary>Caméra sur l'objet de la carte de pNode : au point de vue de son url dans la configuration, sinon sur l'objet</summary>
    protected virtual void CenterCameraOn(DataNode pNode)
    {
        BaseApplication.GetInstance().CameraMgr.GoTo(pNode.MapObject.GetCamPositionToViewObject(pNode.Url), true, CamMode.Basic);
    }
}
