/*
 * Ski-area page descriptors and component; FicheDomaineData names the JSON keys read from the
 * node's content. Init fills the texts and first photo, builds a list item per child, registers
 * the children as a 3D display group and applies the activity filter kept per domain URL in a
 * static dictionary. On close the page is destroyed, but a static coroutine keeps the filter, map
 * children and home button while navigation stays on the domain's children or returns to it, and
 * clears them once the user goes elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class FicheDomaineStyle:InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "FicheDomaine";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }


    public FicheDomaineStyle(string name, InfosType type, string desc) : base(name, type, desc) { }
}

public class FicheDomaineData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "FicheDomaine";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// Descriptors with a parent, such as the media fields, name keys read inside each element of
    /// that parent array.
    /// </summary>
    public FicheDomaineData(string name, InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, Template.Jalrobex, pParent) { }

    public static FicheDomaineData altMax = new FicheDomaineData("altitude_max", InfosType.Integer, "Altitude max du domaine");
    public static FicheDomaineData altMin = new FicheDomaineData("altitude_min", InfosType.Integer, "Altitude min du domaine");
    public static FicheDomaineData city = new FicheDomaineData("city", InfosType.String, "Commune liée au domaine");
    public static FicheDomaineData description = new FicheDomaineData("description", InfosType.String, "Description du domaine");
    public static FicheDomaineData pdf = new FicheDomaineData("pdf", InfosType.String, "Plan PDF de la station");
    public static FicheDomaineData activities = new FicheDomaineData("activities", InfosType.StringArray, "Liste des activités de la station");
    public static FicheDomaineData slope_distance = new FicheDomaineData("slope_distance", InfosType.Float, "Nombre de kilométres de pistes skiables, s'il n'est pas définit on essaie de calculer ");



    public static FicheDomaineData Medias = new FicheDomaineData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment");
    public static FicheDomaineData Medias_URL = new FicheDomaineData("url", InfosType.String, "url du media, doit se terminé par l'extension du fichier", Medias);
    public static FicheDomaineData Medias_Type = new FicheDomaineData("type", InfosType.String, "type de media, pas utilisé côté application pour le moment", Medias);
    public static FicheDomaineData Medias_Credits = new FicheDomaineData("credits", InfosType.String, "Credits liés au média. Pas encore affichés dans l'application.", Medias);
}

/// <summary>
/// Fiche d'un domaine skiable : nom, commune, altitudes, kilomètres de pistes, description, activités, première photo,
/// et ses enfants (liste et carte) que les activités filtrent. Place le bouton d'accueil (FakeHomeButton).
/// </summary>
public class FicheDomaine : MonoBehaviour, IMenu<FicheDomaineStyle, FicheDomaineData>
{
    #region Members
    /// <summary>Activité filtrée par domaine (url), gardée au retour d'un enfant</summary>
    private static readonly Dictionary<string, string> mFilters = new Dictionary<string, string>();
    /// <summary>Item de la liste pour chaque enfant</summary>
    private readonly Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>> mItems = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>>();
    #endregion

    #region IMenu
    public DataNode CurrentData { get; set; }
    public RectTransform RectTr { get; private set; }
    public bool IsPopup { get { return false; } }
    public bool IsSelected { get; set; }

    public void Init(DataNode pData, Transform pParent, Style pStyle)
    {
        CurrentData = pData;
        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent);
        RectTr.offsetMin = RectTr.offsetMax = Vector2.zero;
        RectTr.localScale = Vector3.one;

        // Textes
        JSONNode lContent = CurrentData.ContentNode;
        // GetCultureInfo throws for a name that is not a known culture, so the current language
        // must be a valid culture name.
        CultureInfo lCulture = CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage);
        SetText("Title", CurrentData.Name);
        SetText("City", lContent[FicheDomaineData.city.Value]);
        // Values are concatenated as stored, e.g. altitude_min 1200 and altitude_max 2600 give
        // "1200 m - 2600 m".
        SetText("Altitudes", lContent[FicheDomaineData.altMin.Value] + " m - " + lContent[FicheDomaineData.altMax.Value] + " m");
        SetText("Description", lContent[FicheDomaineData.description.Value]);
        // "0.#" keeps at most one decimal and drops a trailing zero: 12.34 shows "12.3 km" and
        // 12.0 shows "12 km", with the culture's decimal separator.
        SetText("Slopes", GetSlopeDistance().ToString("0.#", lCulture) + " km");

        // Première photo
        Image lPhoto = transform.Find("Photo").GetComponent<Image>();
        lPhoto.sprite = MediaManager.GetInstance().GetSprite(lContent[FicheDomaineData.Medias.Value][0][FicheDomaineData.Medias_URL.Value], FilterMode.Trilinear, TextureWrapMode.Clamp);
        // The photo is hidden when no sprite comes back for the first media URL.
        lPhoto.gameObject.SetActive(lPhoto.sprite != null);

        // Activités : chaque entrée filtre les enfants
        string[] lActivities = GetActivities(CurrentData);
        ActiviteBloc lBloc = GetComponentInChildren<ActiviteBloc>();
        // The loop below expects setActivite to leave one child under activiteEntries per
        // activity, in the same order as the array.
        lBloc.setActivite(lActivities);
        for (int i = 0; i < lActivities.Length; i++)
        {
            // Copied to a local inside the loop so each button's lambda captures its own activity
            // rather than the shared index.
            string lActivity = lActivities[i];
            lBloc.activiteEntries.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() => OnActivityClick(lActivity));
        }

        // Enfants : liste et carte
        Transform lList = transform.Find("Children");
        foreach (DataNode lChild in CurrentData.Children)
        {
            GameObject lGO;
            IMenu<InfosEnum, InfosEnum> lItem = (IMenu<InfosEnum, InfosEnum>)Utils.CreateObjectWithInterface(lChild.Behaviour.MenuItemTemplate, typeof(IMenu<InfosEnum, InfosEnum>), out lGO);
            // Children whose template yields no menu get no list item but are still filtered on
            // the map.
            if (lItem != null)
            {
                lItem.Init(lChild, lList, lChild.Behaviour.MenuItemStyle);
                lItem.RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60);
                mItems.Add(lChild, lItem);
            }
        }
        BaseApplication.GetInstance().Disp3D.AddGroup(CurrentData.Url, CurrentData.Children);
        // Runs after the items and the display group exist, because it toggles both; a filter
        // stored on an earlier visit is applied again here.
        ApplyFilter();

        // Bouton d'accueil (un second se détruit)
        GameObject lHome = new GameObject("HomeButton");
        lHome.AddComponent<RectTransform>();
        // A second home button created on return to the domain removes itself in its Start.
        lHome.AddComponent<FakeHomeButton>().Init(this);
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    /// <summary>Le filtre, les enfants sur la carte et le bouton d'accueil restent pour un enfant et le retour au domaine (WatchLeave)</summary>
    public IEnumerator OnClose()
    {
        BaseApplication.GetInstance().Disp3D.RemoveGroup(CurrentData.Url, CurrentData.Children);
        // Started on CoroutineObject because destroying this GameObject on the next line stops
        // coroutines running on it; the home button is looked up now and handed over.
        CoroutineObject.GetInstance().StartCoroutine(WatchLeave(CurrentData, FindFirstObjectByType<FakeHomeButton>()));
        Destroy(gameObject);
        yield return null;
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }
    #endregion

    /// <summary>Réinitialise les filtres de la fiche : tous les enfants sont montrés</summary>
    public void ResetFilters()
    {
        // With the entry removed ApplyFilter finds no activity, so every child is shown.
        mFilters.Remove(CurrentData.Url);
        ApplyFilter();
    }

    #region Private methods
    /// <summary>
    /// Suit la navigation qui quitte le domaine pDomain, tant qu'elle reste sur ses enfants : de retour au domaine, sa nouvelle fiche
    /// prend la suite ; ailleurs, le filtre est oublié, les enfants cachés et le bouton d'accueil pHome détruit.
    /// </summary>
    private static IEnumerator WatchLeave(DataNode pDomain, FakeHomeButton pHome)
    {
        // Trace: leaving domain D for its child C, the first wait ends with lUrl = C, a child, so
        // it waits again; back on D the loop ends and, as lUrl equals D's URL, nothing is cleared
        // and D's new page starts its own watcher when it closes. A non-child URL instead clears
        // the filter, hides the children and destroys the home button.
        MenuManager lMgr = BaseApplication.GetInstance().MenuMgr;
        string lUrl = pDomain.Url;
        do
        {
            // Yields one frame at a time until the manager's URL differs from the last one seen.
            while (lMgr.CurrentUrl == lUrl)
            {
                yield return null;
            }
            lUrl = lMgr.CurrentUrl;
        }
        while (pDomain.Children.Exists(c => c.Url == lUrl));
        if (lUrl != pDomain.Url)
        {
            mFilters.Remove(pDomain.Url);
            BaseApplication.GetInstance().Disp3D.HideData(pDomain.Children);
            if (pHome != null)
            {
                Destroy(pHome.gameObject);
            }
        }
    }

    /// <summary>Filtre sur l'activité</summary>
    private void OnActivityClick(string pActivity)
    {
        // One filter per domain: a new click replaces the previous activity.
        mFilters[CurrentData.Url] = pActivity;
        ApplyFilter();
    }

    /// <summary>Montre dans la liste et sur la carte les enfants de l'activité filtrée, ou tous</summary>
    private void ApplyFilter()
    {
        string lActivity;
        // With no stored filter lActivity stays null and every child is visible.
        mFilters.TryGetValue(CurrentData.Url, out lActivity);
        List<DataNode> lShown = new List<DataNode>();
        List<DataNode> lHidden = new List<DataNode>();
        foreach (DataNode lChild in CurrentData.Children)
        {
            // Exact, case-sensitive match: with filter "ski", a child listing "ski" and "luge" is
            // shown and a child listing only "luge" is hidden.
            bool lVisible = lActivity == null || Array.IndexOf(GetActivities(lChild), lActivity) >= 0;
            (lVisible ? lShown : lHidden).Add(lChild);
            if (mItems.ContainsKey(lChild))
            {
                mItems[lChild].RectTr.gameObject.SetActive(lVisible);
            }
        }
        // Both lists go to the 3D display under the domain's URL, the group registered in Init.
        BaseApplication.GetInstance().Disp3D.ShowData(lShown, CurrentData.Url);
        BaseApplication.GetInstance().Disp3D.HideData(lHidden, CurrentData.Url);
    }

    /// <summary>slope_distance, sinon la somme des longueurs des traces des enfants (km)</summary>
    private float GetSlopeDistance()
    {
        JSONNode lGiven = CurrentData.ContentNode[FicheDomaineData.slope_distance.Value];
        // An empty slope_distance value falls back to adding up the children's track distances.
        if (!string.IsNullOrEmpty(lGiven.Value))
        {
            return lGiven.AsFloat;
        }
        float lDistance = 0;
        foreach (DataNode lChild in CurrentData.Children)
        {
            // Only children whose map object is a Track contribute; with none the result is 0.
            if (lChild.MapObject is Track lTrack)
            {
                lDistance += lTrack.Distance;
            }
        }
        return lDistance;
    }

    private static string[] GetActivities(DataNode pNode)
    {
        JSONNode lNode = pNode.ContentNode[FicheDomaineData.activities.Value];
        string[] lActivities = new string[lNode.Count];
        for (int i = 0; i < lNode.Count; i++)
        {
            lActivities[i] = lNode[i].Value;
        }
        return lActivities;
    }

    private void SetText(string pPath, string pText)
    {
        // transform.Find returns null for a missing path, which then throws here, so the prefab
        // must contain each named Text.
        transform.Find(pPath).GetComponent<Text>().text = pText;
    }
    #endregion
}
