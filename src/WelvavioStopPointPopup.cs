using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Liste des clés de style de la popup d'un arrêt (écrites par InstantSystemModule dans le style de la ligne)
/// </summary>
public class WelvavioStopPointPopupStyle : InfosEnum
{
    public static WelvavioStopPointPopupStyle Color = new WelvavioStopPointPopupStyle("WelvavioStopPointPopup_Color", InfosType.Color, "Couleur du fond de la popup (couleur de la ligne)");

    public WelvavioStopPointPopupStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc)
    {
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "WelvavioStopPointPopup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Popup;
    }
}

/// <summary>
/// Popup d'un arrêt de ligne sur la carte (NamePopup) : son nom et ses prochains départs par ligne et direction
/// (InstantSystemModule.GetDeparturesInfos du noeud du module), sur la couleur de la ligne.
/// </summary>
public class WelvavioStopPointPopup : NamePopup
{
    #region Consts
    private const string cModuleKey = "instant-system";
    private const float cWidth = 500f;
    private const float cLineHeight = 40f;
    #endregion

    public override void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        base.Init(pDesc, pParent, pStyle);
        if (CurrentData == pDesc)
        {
            GetComponent<Image>().color = pStyle.GetColor(WelvavioStopPointPopupStyle.Color);
            size = new Vector2(cWidth, cLineHeight);
            StartCoroutine(ShowDepartures());
        }
    }

    /// <summary>Départs de l'arrêt, une ligne par ligne de bus et direction ; la popup s'agrandit pour les montrer</summary>
    private IEnumerator ShowDepartures()
    {
        DataNode lModuleNode = CurrentData;
        while (lModuleNode != null && lModuleNode.ModulesNode[cModuleKey] == null)
        {
            lModuleNode = DataManager.GetInstance().GetParentNode(lModuleNode);
        }
        InstantSystemModule lModule;
        if (lModuleNode == null || !BaseApplication.GetModule(out lModule))
        {
            yield break;
        }
        List<InstantSystemModule.DepartureInfos> lInfos = null;
        yield return lModule.GetDeparturesInfos(lModuleNode, l => lInfos = l);

        List<string> lLines = lInfos.Where(i => i.StopName == CurrentData.Name)
            .SelectMany(i => i.departureByLine)
            .Select(d => d.Key.LineNumber + " > " + d.Key.directionDisplay + " : " + string.Join(" ", d.Value.Select(t => t.ToString("HH:mm"))))
            .ToList();
        transform.Find("Departures").GetComponent<Text>().text = string.Join("\n", lLines);
        size = new Vector2(cWidth, cLineHeight * (1 + lLines.Count));
        yield return new UIAnim_ChangeSize(0.3f, RectTr, size).DoAnimation();
    }
}
