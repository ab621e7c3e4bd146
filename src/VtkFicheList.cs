using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Liste de fiches du template Valvovo (template "VtkFicheList") : la liste paginée PagedListMenu.
/// Dans le Valvovo, son bouton MapButton affiche ou masque la carte (ValvovoMenuManager.SwitchMapNavigation) ; avec la carte (hors du Valvovo, toujours là), ses enfants y sont montrés.
/// </summary>
public class VtkFicheList : PagedListMenu
{
    private static ValvovoMenuManager Mgr
    {
        get { return BaseApplication.GetInstance().MenuMgr as ValvovoMenuManager; }
    }

    /// <summary>Oublie les pages mémorisées des listes hors du chemin de pUrl</summary>
    public static void ResetSavePage(string pUrl)
    {
        ClearSavePosition(pUrl);
    }

    public override void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        base.Init(pDesc, pParent, pStyle);
        transform.Find("MapButton").gameObject.SetActive(Mgr != null);
        if (Mgr == null)
        {
            return;
        }
        // pages de ValvovoMenuManager.CurrentSize.y lignes, selon l'affichage de la carte
        ((RectTransform)transform.Find("Scroll View/Viewport/Content")).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mgr.CurrentSize.y * itemHeight);
        transform.Find("MapButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!Mgr.IsNavigating)
            {
                Mgr.SwitchMapNavigation();
                ShowChildrenOnMap();
            }
        });
    }

    /// <summary>À l'ouverture, le menu précédent fermé : ses enfants dans leur groupe de Disp3D, sur la carte s'il est affiché</summary>
    public override IEnumerator OnOpen()
    {
        BaseApplication.GetInstance().Disp3D.AddGroup(CurrentData.Url, CurrentData.Children);
        ShowChildrenOnMap();
        yield return base.OnOpen();
    }

    public override IEnumerator OnClose()
    {
        BaseApplication.GetInstance().Disp3D.HideData(CurrentData.Children, CurrentData.Url);
        BaseApplication.GetInstance().Disp3D.RemoveGroup(CurrentData.Url, CurrentData.Children);
        return base.OnClose();
    }

    /// <summary>Les enfants sur la carte quand elle est affichée (état NavigationWithMap ; hors du Valvovo, toujours), cachés sinon</summary>
    private void ShowChildrenOnMap()
    {
        if (Mgr == null || Mgr.CurrentState == ValvovoMenuManager.State.NavigationWithMap)
        {
            BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, CurrentData.Url);
        }
        else
        {
            BaseApplication.GetInstance().Disp3D.HideData(CurrentData.Children, CurrentData.Url);
        }
    }
}
