/*
 * Drives a paged menu UI. At the start URL the home panel lists the current language's top-level
 * nodes four per page; elsewhere the navigation panel shows a breadcrumb trail of the node's
 * ancestors and the node's main menu. Setup must run first: it caches the style, panels and item
 * template, wires the buttons, then builds the items through UpdateLanguage. NavigateTo changes
 * menus in a fixed order: it hides the old menu's map object, waits for its close coroutine, and
 * only then shows and opens the new one. mIsNavigating drops new navigation until that ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Manager de l'arbo départementale : "/" = accueil, ailleurs fil d'Ariane et menu du noeud.
/// </summary>
public class DepartementalMenuManager : MenuManager
{
    #region Consts
    /// <summary>
    /// With 9 top-level items, pages 0, 1 and 2 hold 4, 4 and 1 items.
    /// </summary>
    private const int cMenusPerPage = 4;
    #endregion

    #region Members
    private Style mStyle;
    private RectTransform mMenu;
    private Text mDptText;
    private GameObject mItem;
    /// <summary>
    /// Clones of mItem, one per top-level node, destroyed and rebuilt on every UpdateLanguage.
    /// </summary>
    private readonly List<GameObject> mItems = new List<GameObject>();
    private Button mLeft;
    private Button mRight;
    private int mPage;
    private bool mReduced;
    /// <summary>
    /// Menu shown in the navigation zone, null while the home panel is shown.
    /// </summary>
    private IMenu<InfosEnum, InfosEnum> mCurrentMenu;
    /// <summary>
    /// Set by NavigateTo and cleared by ShowOnMapAfter once the previous menu has closed; calls
    /// arriving meanwhile are dropped, not queued.
    /// </summary>
    private bool mIsNavigating;
    #endregion

    /// <summary>Échelle de l'écran à la taille de référence de la vue (1920x1080)</summary>
    public static float ScreenScale { get; private set; }

    #region Navigation
    public override void Setup()
    {
        // Takes the smaller ratio so the view fits inside: at 1920x1200 this is min(1, 1.11) = 1.
        ScreenScale = Mathf.Min(Screen.width / 1920f, Screen.height / 1080f);
        mStyle = Style.GetStyle("DepartementalMenu");
        mMenu = (RectTransform)transform.Find("Menu");
        SetImage("Menu", null, DptMenuStyle.mainMenuBgColor);

        SetImage("Menu/Home/Logo", DptMenuStyle.Logo, null);
        // The item is a template that UpdateLanguage clones, so its colours are set here once and
        // carried into every clone.
        mItem = SetImage("Menu/Home/Menus/Item", null, DptMenuStyle.mainColor).gameObject;
        mItem.GetComponentInChildren<Text>(true).color = mStyle.GetColor(DptMenuStyle.secondaryColor);
        mLeft = SetButton("Menu/Home/Left", DptMenuStyle.homeDpt_ArrowIcon, DptMenuStyle.homeDpt_ArrowColor, () => ShowPage(mPage - 1));
        // The left arrow reuses the right arrow's icon, turned 180 degrees.
        mLeft.transform.localEulerAngles = new Vector3(0, 0, 180);
        mRight = SetButton("Menu/Home/Right", DptMenuStyle.homeDpt_ArrowIcon, DptMenuStyle.homeDpt_ArrowColor, () => ShowPage(mPage + 1));
        // avec une arbo office de tourisme, le bouton lance l'arbo départementale
        Button lDpt = SetButton("Menu/Home/DptButton", DptMenuStyle.homeDptButtonBg, null, () => NavigateTo("/home"));
        // The button only works when a "home_office" node exists.
        lDpt.interactable = DataManager.GetInstance().GetNode("home_office") != null;
        mDptText = lDpt.GetComponentInChildren<Text>();
        Style.ApplyOnText(mStyle.GetString(DptMenuStyle.homeDptButtonTextStyle), mDptText);
        Vector4 lMargin = mStyle.GetVec4(DptMenuStyle.homeDptButtonText_margin);
        // Margin order is x left, y top, z right, w bottom: (10, 20, 30, 40) insets the text 10
        // left, 40 bottom, 30 right and 20 top.
        mDptText.rectTransform.offsetMin = new Vector2(lMargin.x, lMargin.w);
        mDptText.rectTransform.offsetMax = new Vector2(-lMargin.z, -lMargin.y);

        SetImage("Menu/Navigation/Header", DptMenuStyle.Header, null);
        SetButton("Menu/Navigation/Home", null, DptMenuStyle.homeColorBg, () => NavigateTo(StartArbo));
        SetImage("Menu/Navigation/Home/Icon", DptMenuStyle.home, null);
        SetButton("Menu/Navigation/Back", null, DptMenuStyle.backColorBg, OnBack);
        SetImage("Menu/Navigation/Back/Icon", DptMenuStyle.back, null);
        SetButton("SwitchButton", DptMenuStyle.SwitchButton, null, OnSwitch);
        SetImage("SwitchButton/Arrow", DptMenuStyle.SwitchArrow, null);

        // Needs mDptText and mItem, so it must come after they are set above.
        UpdateLanguage();
    }

    public override void NavigateTo(string pUrl)
    {
        Debug.Log("Navigate to : " + pUrl);
        if (mIsNavigating)
        {
            return;
        }
        DataNode lNode = DataManager.GetInstance().GetNode(pUrl);
        // A missing node is accepted only for StartArbo, which then shows the home panel.
        if (lNode == null && pUrl != StartArbo)
        {
            Debug.LogError("No node at " + pUrl);
            return;
        }
        CurrentUrl = lNode != null ? lNode.Url : StartArbo;
        mMenu.Find("Home").gameObject.SetActive(lNode == null);
        Transform lNavigation = mMenu.Find("Navigation");
        lNavigation.gameObject.SetActive(lNode != null);

        // fil d'Ariane : les noeuds du chemin qui ont un template de breadcrumb
        Transform lTrail = lNavigation.Find("Breadcrumbs");
        // Unity's Destroy is deferred to the end of the frame, so the children can be iterated
        // while they are destroyed.
        foreach (Transform lCrumb in lTrail)
        {
            Destroy(lCrumb.gameObject);
        }
        // Walks from the node up to the root; each new crumb is made first sibling, so the root
        // ends up leftmost.
        for (DataNode lStep = lNode; lStep != null; lStep = DataManager.GetInstance().GetParentNode(lStep))
        {
            if (lStep.Behaviour.BreadcrumbTemplate != "")
            {
                // CreateMenu may give null; Open returns it unchanged and the null check skips the
                // reorder.
                Open(CreateMenu(lStep, lTrail, lStep.Behaviour.BreadcrumbTemplate, "default"))?.RectTr.SetAsFirstSibling();
            }
        }

        IEnumerator lClose = null;
        if (mCurrentMenu != null)
        {
            // The old map object is hidden at once, while its menu's close animation still runs.
            ShowOnMap(mCurrentMenu.CurrentData, false);
            lClose = mCurrentMenu.OnClose();
        }
        // The new menu is created now but is only shown and opened after the old one has closed.
        mCurrentMenu = lNode != null ? CreateMenu(lNode, lNavigation.Find("MenuZone"), lNode.Behaviour.MainTemplate, "default") : null;
        KeepOnMap(lNode);
        mIsNavigating = true;
        StartCoroutine(ShowOnMapAfter(lClose, mCurrentMenu));
    }

    /// <summary>Textes et menus de premier niveau de la langue courante</summary>
    public override void UpdateLanguage()
    {
        mMenu.Find("Home/Text").GetComponent<Text>().text = GetLanguageString(DptMenuStyle.homeText);
        mDptText.text = GetLanguageString(DptMenuStyle.homeDptButtonText);
        foreach (GameObject lItem in mItems)
        {
            Destroy(lItem);
        }
        mItems.Clear();
        foreach (DataNode lNode in DataManager.GetInstance().GetAllNode(LanguageManager.CurrentLanguage))
        {
            // Keeps single-segment URLs only: "/nature" gets an item, "/nature/lakes" does not.
            if (lNode.Url.LastIndexOf('/') == 0)
            {
                GameObject lItem = Instantiate(mItem, mItem.transform.parent);
                lItem.GetComponentInChildren<Text>(true).text = lNode.Name;
                lItem.GetComponent<Button>().onClick.AddListener(() => NavigateTo(lNode.Url));
                mItems.Add(lItem);
            }
        }
        // Rebuilding resets to the first page.
        ShowPage(0);
    }
    #endregion

    #region Private methods
    /// <summary>Page pPage des menus, flèches s'il y en a plus d'une</summary>
    private void ShowPage(int pPage)
    {
        mPage = pPage;
        for (int i = 0; i < mItems.Count; i++)
        {
            // Integer division gives the page: item 5 is on page 1.
            mItems[i].SetActive(i / cMenusPerPage == pPage);
        }
        // Arrows are shown only when there is more than one page.
        mLeft.gameObject.SetActive(mItems.Count > cMenusPerPage);
        mRight.gameObject.SetActive(mItems.Count > cMenusPerPage);
        mLeft.interactable = pPage > 0;
        // With 9 items, page 1 tests 8 < 9 and stays enabled; page 2 tests 12 < 9 and is disabled.
        mRight.interactable = (pPage + 1) * cMenusPerPage < mItems.Count;
    }

    private void OnBack()
    {
        int lSlash = CurrentUrl.LastIndexOf('/');
        // "/a/b" goes to "/a"; "/a" has its slash at 0 and goes to StartArbo.
        NavigateTo(lSlash > 0 ? CurrentUrl.Substring(0, lSlash) : StartArbo);
    }

    /// <summary>Réduit le menu à 0 ou l'agrandit à 1000</summary>
    private void OnSwitch()
    {
        mReduced = !mReduced;
        UIAnim_Group lAnims = new UIAnim_Group();
        // Only the width changes, to 0 or 1000; the height is kept. Both 0.3 s animations run as
        // one group.
        lAnims.AddAnimation(new UIAnim_ChangeSize(0.3f, mMenu, new Vector2(mReduced ? 0f : 1000f, mMenu.rect.height)));
        lAnims.AddAnimation(new UIAnim_Rotation(0.3f, (RectTransform)transform.Find("SwitchButton/Arrow"), new Vector3(0, 0, mReduced ? 180 : 0)));
        StartCoroutine(lAnims.DoAnimation());
    }

    /// <summary>Le menu pMenu et son objet de la carte, ouverts une fois fermé le menu qu'il remplace (pClose)</summary>
    private IEnumerator ShowOnMapAfter(IEnumerator pClose, IMenu<InfosEnum, InfosEnum> pMenu)
    {
        if (pClose != null)
        {
            // Yielding the nested enumerator waits until the old menu's close has finished.
            yield return pClose;
        }
        // Cleared before the new menu opens, so navigation is allowed again during its opening
        // animation.
        mIsNavigating = false;
        if (pMenu != null)
        {
            ShowOnMap(pMenu.CurrentData, true);
            Open(pMenu);
        }
    }

    private IMenu<InfosEnum, InfosEnum> Open(IMenu<InfosEnum, InfosEnum> pMenu)
    {
        if (pMenu != null)
        {
            // The open coroutine is started, not awaited.
            StartCoroutine(pMenu.OnOpen());
        }
        return pMenu;
    }

    /// <summary>Valeur de la clé suffixée par la langue courante (ex : DepartementalMenu_homeText-fr)</summary>
    private string GetLanguageString(DptMenuStyle pInfo)
    {
        return mStyle.GetString(new DptMenuStyle(pInfo.Value + "-" + LanguageManager.CurrentLanguage, InfosEnum.InfosType.String, ""));
    }

    private Image SetImage(string pPath, DptMenuStyle pSprite, DptMenuStyle pColor)
    {
        Image lImage = transform.Find(pPath).GetComponent<Image>();
        // A null descriptor leaves the prefab's sprite or colour as it is.
        if (pSprite != null)
        {
            lImage.sprite = mStyle.GetSprite(pSprite);
        }
        if (pColor != null)
        {
            lImage.color = mStyle.GetColor(pColor);
        }
        return lImage;
    }

    private Button SetButton(string pPath, DptMenuStyle pSprite, DptMenuStyle pColor, UnityAction pOnClick)
    {
        Button lButton = SetImage(pPath, pSprite, pColor).GetComponent<Button>();
        lButton.onClick.AddListener(pOnClick);
        return lButton;
    }
    #endregion
}
