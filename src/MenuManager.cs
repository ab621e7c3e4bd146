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
    /// Objet de la carte de pNode (s'il en a un) : montré, sélectionné et vu par la caméra quand son menu s'ouvre (pShow),
    /// désélectionné et caché quand il se ferme ; dans son propre groupe de Disp3D, les menus voisins n'y touchent pas.
    /// </summary>
    protected void ShowOnMap(DataNode pNode, bool pShow)
    {
        AMapModule lModule = pNode != null && pNode.MapObject != null ? pNode.MapObject.RefModule : null;
        if (lModule == null)
        {
            return;
        }
        Displayer3D lDisp = BaseApplication.GetInstance().Disp3D;
        List<DataNode> lGroup = new List<DataNode> { pNode };
        if (pShow)
        {
            lDisp.AddGroup(pNode.Url, lGroup);
            lModule.Show(pNode);
            lModule.Select(pNode);
            CenterCameraOn(pNode);
        }
        else
        {
            lModule.Unselect(pNode);
            lModule.Hide(pNode);
            lDisp.RemoveGroup(pNode.Url, lGroup);
        }
    }

    /// <summary>Caméra sur l'objet de la carte de pNode : au point de vue de son url dans la configuration, sinon sur l'objet</summary>
    protected virtual void CenterCameraOn(DataNode pNode)
    {
        BaseApplication.GetInstance().CameraMgr.GoTo(pNode.MapObject.GetCamPositionToViewObject(pNode.Url), true, CamMode.Basic);
    }
}
