/*
 * Builds several screen components that share one lifecycle through IMenu, along with the
 * InfosEnum subclasses that declare their style and data keys. Each component is set up by Init,
 * which attaches its RectTransform to a parent and fills in its content. OnOpen then plays an
 * entry animation, and OnClose plays an exit animation before destroying the object. Three of the
 * components fade their RectTransform in and out, while the weather popup slides its background
 * panel instead. VtkMenuList keeps a static record of the last page viewed for each node, which
 * later instances read back and ResetSavePage trims. The weather popup also listens to the weather
 * module's update event and redraws its clock on every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows two fixed buttons that navigate to the "home" and "home_office" nodes, regardless of which
/// node it is opened for.
/// </summary>
public class VtkMenuChoice : MonoBehaviour
    , IMenu<VtkMenuChoiceStyle, VtkMenuChoiceData>
{
    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }

    public bool IsPopup
    {
        get { return false; }
    }

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        // Init stores the RectTransform first, because SetButton and the offset reset below both
        // read RectTr.
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);

        // Both nodes are looked up by a fixed key; SetButton reads their Behaviour straight away,
        // so each key must resolve to a node.
        DataNode nodeMenu = DataManager.GetInstance().GetNode("home");
        DataNode nodeOffice = DataManager.GetInstance().GetNode("home_office");
        Button btnMenu = RectTr.Find("ButtonMain").GetComponent<Button>();
        Button btnOffice = RectTr.Find("ButtonOffice").GetComponent<Button>();
        SetButton(btnMenu, nodeMenu, "home");
        SetButton(btnOffice, nodeOffice, "home_office");

        // Zeroing both offsets makes the rect match its anchors exactly inside the new parent.
        RectTr.offsetMax = RectTr.offsetMin = Vector2.zero;
    }

    /// <summary>
    /// Adds a click listener that navigates to "/" + pNav, and sets the button sprite from the
    /// node's own main style rather than the style passed to Init.
    /// </summary>
    void SetButton(Button pButton, DataNode pNode, string pNav)
    {
        pButton.onClick.AddListener(() =>
        {
            BaseApplication.GetInstance().MenuMgr.NavigateTo("/" + pNav);
        });
        pButton.image.sprite = pNode.Behaviour.MainStyle.GetSprite(VtkMenuChoiceStyle.backgroundImage);
    }

    public IEnumerator OnOpen()
    {
        UIAnim_Group anims = new UIAnim_Group();
        anims.AddAnimation(new UIAnim_ChangeAlphaGroup(0.15f, RectTr, 1));
        yield return anims.DoAnimation();
    }

    public IEnumerator OnClose()
    {
        UIAnim_Group anims = new UIAnim_Group();
        anims.AddAnimation(new UIAnim_ChangeAlphaGroup(0.15f, RectTr, 0));
        yield return anims.DoAnimation();
        // Any exception thrown by Destroy is swallowed, so the coroutine still ends normally.
        try
        {
            Destroy(gameObject);
        }
        catch { }
    }

    public void Select(DataNode pNode) { }

    public void Deselect(DataNode pNode) { }
}

/// <summary>
/// Declares the style keys of VtkMenuList; every entry is tied to the Valvovo template and the Main
/// menu type.
/// </summary>
public class VtkMenuListStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "VtkMenuList";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// The base constructor receives the key name, value type and editor description; the static
    /// fields below build one entry each.
    /// </summary>
    public VtkMenuListStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }

    public static VtkMenuListStyle mainColor = new VtkMenuListStyle("VtkMenuList_mainColor", InfosType.Color, "Couleur principale");
    public static VtkMenuListStyle icon = new VtkMenuListStyle("VtkMenuList_TitleIcon", InfosType.Image, "(60x60) Icone à gauche du texte dans l'en-tête");
    public static VtkMenuListStyle backgroundImage = new VtkMenuListStyle("VtkMenuList_TitleBgImage", InfosType.Image, "(1080x100) Image de fond de titre (on agrandit l'image pour remplir et ça crop sur les côtés pour conserver le ratio)");
    public static VtkMenuListStyle backgroundColor = new VtkMenuListStyle("VtkMenuList_TitleBgColor", InfosType.Color, "Couleur appliquée sur l'image de fond de titre");
}

/// <summary>
/// Data-side counterpart of VtkMenuListStyle; it declares no keys of its own.
/// </summary>
public class VtkMenuListData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "VtkMenuList";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkMenuListData(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }
}

/// <summary>
/// Lays out a node's children on a paged grid under a styled title, and restores the page that was
/// last shown for that node.
/// </summary>
public class VtkMenuList : BaseListBehavior
    , IMenu<VtkMenuListStyle, VtkMenuListData>
{
    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();

    /// <summary>
    /// Static, so it outlives each menu instance: OnClose writes the current page for the node, and
    /// the next Init for the same node reads it back.
    /// </summary>
    static Dictionary<DataNode, int> savePagesByData = new Dictionary<DataNode, int>();
    /// <summary>
    /// A float, so the division in CreateChildren is not truncated; for example, 5 children / 4
    /// gives 1.25, which rounds up to 2 pages.
    /// </summary>
    float itemByPage = 4;

    private Style currentStyle;

    private VtkPaging mPaging;

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }
    public bool IsPopup
    {
        get { return false; }
    }

    /// <summary>
    /// Clears the whole page memory for a null, empty or "/" url; otherwise it drops only the
    /// entries whose node url has more segments than the given url.
    /// </summary>
    public static void ResetSavePage(string url)
    {
        if (string.IsNullOrEmpty(url) || url == "/")
        {
            savePagesByData.Clear();
            return;
        }

        List<DataNode> removeKey = new List<DataNode>();
        // Depth is the number of pieces produced by splitting on '/': "/home/a" gives 3 pieces, so
        // a key with Url "/home/a/b" (4 pieces) is removed while "/home/x" (3) is kept.
        int urlDepth = url.Split('/').Length;
        foreach (var key in savePagesByData.Keys)
        {
            if (key.Url.Split('/').Length > urlDepth)
            {
                removeKey.Add(key);
            }
        }

        // Keys are gathered first and removed afterwards, because removing from a Dictionary while
        // enumerating its Keys throws InvalidOperationException.
        for (int i = 0; i < removeKey.Count; i++)
        {
            savePagesByData.Remove(removeKey[i]);
        }
    }

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);
        currentStyle = pStyle;

        // Offsets are zeroed before the layout, so the grid is built inside a rect that already
        // fills its anchors.
        RectTr.offsetMin = RectTr.offsetMax = Vector2.zero;

        // The paging component is looked up once and cached; passing true includes inactive
        // children in the search.
        if (mPaging == null)
            mPaging = GetComponentInChildren<VtkPaging>(true);

        // The title and grid are built before jumping to the saved page, so the pager already
        // knows the page count when GoToPage runs.
        SetTitle();
        CreateChildren();

        if (savePagesByData.ContainsKey(CurrentData))
            mPaging.GoToPage(savePagesByData[CurrentData]+1, true);
    }

    void SetTitle()
    {
        RectTransform titleRect = RectTr.Find("Title") as RectTransform;
        IconAndTextCenter iconAndText = titleRect.GetComponentInChildren<IconAndTextCenter>();
        // The text style is applied by the fixed name "ImageMenuMenu_Title", not through
        // currentStyle.
        Style.ApplyOnText("ImageMenuMenu_Title", iconAndText.GetComponentInChildren<Text>());
        iconAndText.SetIconAndText(currentStyle.GetSprite(VtkMenuListStyle.icon), new Vector2(60, 60), CurrentData.Name, 1000);
        RawImage tmpImage = titleRect.GetComponentInChildren<RawImage>();
        titleRect.GetComponent<Image>().color = currentStyle.GetColor(VtkMenuListStyle.mainColor);
        // The RawImage found under the title is removed once the title colour has been set from
        // mainColor.
        Destroy(tmpImage.gameObject);
    }

    /// <summary>
    /// Places one item per child of CurrentData on a grid of 480x270 cells, then sizes the scroll
    /// content and the pager to fit.
    /// </summary>
    void CreateChildren()
    {

        // The column limit grows with the child count: 1-2 children give 1, 3-4 give 2, 5-6 give
        // 3, and 7 or more give 4.
        int maxByRow = 4;
        if (CurrentData.Children.Count <= 2)
        {
            maxByRow = 1;
        }
        else if (CurrentData.Children.Count <= 4)
        {
            maxByRow = 2;
        }
        else if (CurrentData.Children.Count <= 6)
        {
            maxByRow = 3;
        }

        GridUtils.GridParameters param = new GridUtils.GridParameters(new Vector2(480, 270), new Vector2(40, 40), -1, new Vector4(40, 0, 40, 0), maxByRow);
        // Returns one position per child, in the same order as CurrentData.Children; the loop
        // below relies on this to index positions[i].
        List<Vector2> positions = GridUtils.GetPositionForItems(CurrentData.Children.Count, param);


        int pages = Mathf.CeilToInt(CurrentData.Children.Count / itemByPage);

        // Both the swipe scroller and the pager receive the page count minus one, not the count
        // itself.
        GetComponentInChildren<ScrollWithSwipe>().PagesCount = pages - 1;

        if (mPaging != null)
            mPaging.SetPages(RectTr, GetComponentInChildren<ScrollWithSwipe>(), pages - 1, currentStyle.GetColor(VtkMenuListStyle.mainColor), currentStyle.GetColor(VtkMenuListStyle.mainColor));


        RectTransform content = RectTr.Find("Scroll View/Viewport/MenuGrid") as RectTransform;

        // Each item is created under the MenuGrid content, forced to the cell size, and placed at
        // its computed grid position.
        for (int i = 0; i < CurrentData.Children.Count; i++)
        {
            IMenu<InfosEnum, InfosEnum> item = CreateItem(CurrentData.Children[i], content);
            item.RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, param.cellSize.x);
            item.RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, param.cellSize.y);
            item.RectTr.anchoredPosition = positions[i];
        }


        // Width is based on one column per four children: 9 children give 3 columns, so 480*3 +
        // 40*2 + 40 + 40 = 1600.
        int columns = Mathf.CeilToInt(CurrentData.Children.Count / 4f);
        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((param).cellSize.x * columns) + ((param).spacing.x * (columns - 1)) + (param).padding.x + (param).padding.z);

    }

    /// <summary>
    /// Shows the node in the 3D display before the fade-in starts.
    /// </summary>
    public IEnumerator OnOpen()
    {
        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData, true, false);

        UIAnim_Group anims = new UIAnim_Group();
        anims.AddAnimation(new UIAnim_ChangeAlphaGroup(0.15f, RectTr, 1));
        yield return anims.DoAnimation();
    }

    /// <summary>
    /// Fades out first, then removes any tracked items, hides the node in the 3D display and stores
    /// the current page before destroying itself.
    /// </summary>
    public IEnumerator OnClose()
    {
        UIAnim_Group anims = new UIAnim_Group();
        anims.AddAnimation(new UIAnim_ChangeAlphaGroup(0.15f, RectTr, 0));
        yield return anims.DoAnimation();

        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            StopCoroutine(mCurrentItems[i].OnOpen());
            RemoveItem(mCurrentItems[i]);
        }


        mCurrentItems.Clear();
        BaseApplication.GetInstance().Disp3D.HideData(CurrentData, true);

        // After these lines the entry for CurrentData always holds mPaging.CurrentPage, whether or
        // not it existed before.
        if (!savePagesByData.ContainsKey(CurrentData))
            savePagesByData.Add(CurrentData, mPaging.CurrentPage);

        savePagesByData[CurrentData] = mPaging.CurrentPage;

        try
        {
            Destroy(gameObject);
        }
        catch { }
    }

    public void Select(DataNode pNode) { }

    public void Deselect(DataNode pNode) { }
}

public class VtkPromoteMenuStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "VtkPromoteMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkPromoteMenuStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }
}

public class VtkPromoteMenuData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "VtkPromoteMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkPromoteMenuData(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }
}

/// <summary>
/// Shows up to four highlighted nodes from the current node's subtree, plus one large item for the
/// current node itself.
/// </summary>
public class VtkPromoteMenu : BaseListBehavior
    , IMenu<VtkPromoteMenuStyle, VtkPromoteMenuData>
{
    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }
    public bool IsPopup
    {
        get { return false; }
    }

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);
        RectTr.offsetMax = RectTr.offsetMin = Vector2.zero;
        CreatePromoteMenu();
    }

    void CreatePromoteMenu()
    {
        List<DataNode> toCreate = new List<DataNode>();

        // Walks the current node together with its children, as returned by the data manager for
        // that url.
        List<DataNode> root = DataManager.GetInstance().GetNodeAndChildren(CurrentData.Url);
        for (int i = 0; i < root.Count; i++)
        {
            // The && stops evaluation when the "highlight" module is null, so "menu" is only read
            // when the module exists; its AsBool value decides whether the node is kept.
            if (root[i].Behaviour.ModulesNode["highlight"] != null && root[i].Behaviour.ModulesNode["highlight"]["menu"].AsBool)
            {
                toCreate.Add(root[i]);
            }
        }

        // Keeps only the first four matches, in the order the data manager returned them.
        for (int i = 0; i < toCreate.Count && i < 4; i++)
        {
            CreateItem(toCreate[i], RectTr.Find("MenuGrid"), "VtkPromoteMenuItem");
        }

        // Whatever number of matches was found, the current node always gets its large navigation
        // item.
        CreateItem(CurrentData, RectTr.Find("ButtonNavigation"), "VtkPromoteMenuItemLarge");
    }

    public IEnumerator OnOpen()
    {
        UIAnim_Group anims = new UIAnim_Group();
        anims.AddAnimation(new UIAnim_ChangeAlphaGroup(0.15f, RectTr, 1));
        yield return anims.DoAnimation();
    }

    public IEnumerator OnClose()
    {
        UIAnim_Group anims = new UIAnim_Group();
        anims.AddAnimation(new UIAnim_ChangeAlphaGroup(0.15f, RectTr, 0));
        yield return anims.DoAnimation();
        try
        {
            Destroy(gameObject);
        }
        catch { }
    }

    public void Select(DataNode pNode) { }

    public void Deselect(DataNode pNode) { }
}

public class VtkWeatherPopupStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "VtkWeatherPopup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkWeatherPopupStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }

    public static VtkWeatherPopupStyle BackgroundColor = new VtkWeatherPopupStyle("VtkWeatherPopup_BackgroundColor", InfosType.Color, "Couleur de fond");

    public static VtkWeatherPopupStyle lineColor = new VtkWeatherPopupStyle("VtkWeatherPopup_profil-line-color", InfosType.Color, "Couleur de la ligne du profil");

    public static VtkWeatherPopupStyle markupImg = new VtkWeatherPopupStyle("VtkWeatherPopup_markupImg", InfosType.Image, "(25x25) Puce affichée sur le graphe");
    public static VtkWeatherPopupStyle markupColor = new VtkWeatherPopupStyle("VtkWeatherPopup_markupColor", InfosType.Color, "Couleur de la puce affichée sur le graphe");

    public static VtkWeatherPopupStyle windIcon = new VtkWeatherPopupStyle("VtkWeatherPopup_windIcon", InfosType.Image, "(20x20) Picto pour l'information de vent");

    public static VtkWeatherPopupStyle TitleColor = new VtkWeatherPopupStyle("VtkWeatherPopup_titleColor", InfosType.Color, "Couleur des titres");
}

public class VtkWeatherPopupData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "VtkWeatherPopup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkWeatherPopupData(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }
}

/// <summary>
/// Full-screen weather popup that shows a forecast graph, the coming days, and the current
/// temperature, date and time; clicking anywhere on it closes it.
/// </summary>
public class VtkWeatherPopup : MonoBehaviour
        , IMenu<VtkWeatherPopupStyle, VtkWeatherPopupData>
{
    private Style currentStyle;

    private RectTransform backgroundRT;

    public DataNode CurrentData { get; set; }
    public RectTransform RectTr { get; set; }
    public bool IsSelected { get; set; }

    public bool IsPopup
    {
        get { return true; }
    }

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        currentStyle = pStyle;
        CurrentData = pDesc;
        // A click on the root button starts OnClose; the closing flag in OnClose ignores repeat
        // clicks while it is already running.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(OnClose());
        });

        RectTr = GetComponent<RectTransform>();
        // Parenting to the main canvas and moving to the last sibling draws the popup above the
        // other UI.
        RectTr.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        RectTr.SetAsLastSibling();
        RectTr.offsetMax = Vector2.zero;
        RectTr.offsetMin = Vector2.zero;

        backgroundRT = transform.Find("Background") as RectTransform;


        // With no weather data, Init stops here: the graph, the next days and the update
        // subscription are all skipped.
        if (WeatherInfos.CurrentWeather == null || WeatherInfos.CurrentWeather.weathers == null)
            return;

        List<WeatherInfos.Weather> weathers = new List<WeatherInfos.Weather>();
        // The graph receives at most the first nine forecast entries.
        for (int i = 0; i < 9 && i < WeatherInfos.CurrentWeather.weathers.Count; i++)
        {
            weathers.Add(WeatherInfos.CurrentWeather.weathers[i]);
        }
        WeatherInfos.Instance.CreateWeatherGraph(transform.Find("Background/WeatherProfile").gameObject, currentStyle.GetColor(VtkWeatherPopupStyle.lineColor), currentStyle.GetSprite(VtkWeatherPopupStyle.markupImg), currentStyle.GetColor(VtkWeatherPopupStyle.markupColor), weathers);

        var nextDays = transform.Find("Background/NextDaysWeather");
        // Fills one row per child of NextDaysWeather, using day i + 1 from now, so the first row
        // shows tomorrow.
        for (int i = 0; i < nextDays.childCount; i++)
        {
            DateTime d = DateTime.Now.AddDays(i + 1);
            WeatherInfos.Weather weather = WeatherInfos.CurrentWeather.GetClosestWeather(d);

            var t = nextDays.GetChild(i);
            t.Find("TextWeekDay").GetComponent<Text>().text = Utils.UpperFirstLetter(d.ToString("ddd"));
            t.Find("TextDay").GetComponent<Text>().text = Utils.UpperFirstLetter(d.ToString("dd"));
            t.Find("Icon").GetComponent<Image>().sprite = WeatherInfos.GetIcon(weather);
            t.Find("Icon").GetComponent<Image>().preserveAspect = true;
            // Inside the format, "\n" is a plain newline and "0" rounds to a whole number: a
            // minimum of 3.6 and a maximum of 12.2 become "4°", a line break, then "12°".
            t.Find("Temp").GetComponent<Text>().text = weather.temp_min.ToString("0°\n") + weather.temp_max.ToString("0°");
        }

        // Only the colour of the root image changes, to fully transparent; the component stays in
        // place.
        GetComponent<Image>().color = new Color(0, 0, 0, 0);

        BaseApplication.GetModule<WeatherModule>(out var wm);
        // Subscribes for later updates, then calls UpdateInfo once straight away so the current
        // values show on open.
        wm.WeatherUpdated += UpdateInfo;
        UpdateInfo(null, null);
    }

    /// <summary>
    /// Does nothing while there is no current weather; otherwise it sets the icon and the
    /// temperature rounded to the nearest integer, followed by "°".
    /// </summary>
    private void UpdateInfo(object sender, EventArgs e)
    {
        if (WeatherInfos.CurrentWeather != null)
        {
            currentIcon.sprite = WeatherInfos.GetIcon();
            currentTmp.text = Mathf.RoundToInt(WeatherInfos.GetTempFloat()).ToString() + "°";
        }
    }

    /// <summary>
    /// Refreshes the date and time text on every frame.
    /// </summary>
    private void Update()
    {
        UpdateDate();
    }


    /// <summary>
    /// Scene references assigned outside this code; UpdateInfo and UpdateDate write to them without
    /// null checks.
    /// </summary>
    public Text currentTmp;
    public Text currentDate;
    public Text currentHour;
    public Image currentIcon;

    void UpdateDate()
    {
        // Date names follow the culture of LanguageManager.CurrentLanguage, so weekday and month
        // names are in the current language.
        currentDate.text = DateTime.Now.ToString("dddd\nd MMMM yyyy", System.Globalization.CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage));
        // Lowercasing before ToTitleCase gives each word exactly one leading capital, for weekday
        // and month names alike.
        currentDate.text = System.Globalization.CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage).TextInfo.ToTitleCase(currentDate.text.ToLower());
        currentHour.text = DateTime.Now.ToString("HH:mm");
    }

    public IEnumerator OnOpen()
    {
        UIAnim_Group anims = new UIAnim_Group();
        // Entry animation slides the background panel to local origin over 0.3 seconds.
        anims.AddAnimation(new UIAnim_GoToPosition(0.3f, backgroundRT, new Vector3(0, 0, 0)));
        yield return anims.DoAnimation();
    }


    /// <summary>
    /// Set once OnClose starts and never reset, because the object is destroyed at the end of the
    /// coroutine.
    /// </summary>
    private bool closing = false;
    public IEnumerator OnClose()
    {
        if (closing) yield break;
        closing = true;

        UIAnim_Group anims = new UIAnim_Group();
        // Exit animation slides the panel 1000 units down before the object is destroyed.
        anims.AddAnimation(new UIAnim_GoToPosition(0.3f, backgroundRT, new Vector3(0, -1000, 0)));
        yield return anims.DoAnimation();

        // Unsubscribes only if the module can still be found, so the handler is not left on an
        // object that is about to be destroyed.
        if (BaseApplication.GetModule<WeatherModule>(out var wm))
            wm.WeatherUpdated -= UpdateInfo;
        Destroy(gameObject);
    }

    public void Select(DataNode pNode) { }
    public void Deselect(DataNode pNode) { }
}

/// <summary>
/// Declares the style keys of VtkFicheItem entries as MenuItem-type settings: border and title
/// colours, a fallback image, three icon/colour/key triples and availability colours.
/// </summary>
public class VtkFicheItemStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "VtkFicheItem";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }

    public VtkFicheItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }

    public static VtkFicheItemStyle Color = new VtkFicheItemStyle("VtkFicheItem_color", InfosType.Color, "Couleur de bordure");

    public static VtkFicheItemStyle NoImage = new VtkFicheItemStyle("VtkFicheItem_noImage", InfosType.Image, "(234x134) Image de remplacement utilisé si la donnée ne contient pas d'images");

    public static VtkFicheItemStyle TitleColor = new VtkFicheItemStyle("VtkFicheItem_titleColor", InfosType.Color, "Couleur du nom de la fiche");

    public static VtkFicheItemStyle Icon1 = new VtkFicheItemStyle("VtkFicheItem_icon1", InfosType.Image, "(25x25) Première icone dans les listes");
    public static VtkFicheItemStyle Icon_Color1 = new VtkFicheItemStyle("VtkFicheItem_color1", InfosType.Color, "Couleur de la première icône");
    /// <summary>
    /// A String setting that holds the name of a field in the node's content, not display text.
    /// </summary>
    public static VtkFicheItemStyle Key1 = new VtkFicheItemStyle("VtkFicheItem_key1", InfosType.String, "Clé du champ dans le noeud content qui sera utilisé pour afficher l'info pour la première ligne");
    public static VtkFicheItemStyle Icon2 = new VtkFicheItemStyle("VtkFicheItem_icon2", InfosType.Image, "(25x25) Première icone dans les listes");
    public static VtkFicheItemStyle Icon_Color2 = new VtkFicheItemStyle("VtkFicheItem_color2", InfosType.Color, "Couleur de la première icône");
    public static VtkFicheItemStyle Key2 = new VtkFicheItemStyle("VtkFicheItem_key2", InfosType.String, "Clé du champ dans le noeud content qui sera utilisé pour afficher l'info pour la première ligne");
    public static VtkFicheItemStyle Icon3 = new VtkFicheItemStyle("VtkFicheItem_icon3", InfosType.Image, "(25x25) Première icone dans les listes");
    public static VtkFicheItemStyle Icon_Color3 = new VtkFicheItemStyle("VtkFicheItem_color3", InfosType.Color, "Couleur de la première icône");
    public static VtkFicheItemStyle Key3 = new VtkFicheItemStyle("VtkFicheItem_key3", InfosType.String, "Clé du champ dans le noeud content qui sera utilisé pour afficher l'info pour la première ligne");


    /// <summary>
    /// One availability icon, tinted with one of three colours for the open, closed and unknown
    /// states.
    /// </summary>
    public static VtkFicheItemStyle Dispo = new VtkFicheItemStyle("VtkFicheItem_Dispo", InfosType.Image, "(25x25) Icone de dispo");
    public static VtkFicheItemStyle availabilityColorOpen = new VtkFicheItemStyle("VtkFicheItem_openAvailablity", InfosType.Color, "Couleur de la dispo quand ouvert");
    public static VtkFicheItemStyle availabilityColorClose = new VtkFicheItemStyle("VtkFicheItem_closeAvailablity", InfosType.Color, "Coleur de la dispo quand fermé");
    public static VtkFicheItemStyle availabilityColorUnknown = new VtkFicheItemStyle("VtkFicheItem_unknownAvailablity", InfosType.Color, "Coleur de la dispo quand on sait pas");
}

/// <summary>
/// Declares the data fields of VtkFicheItem; its constructor also accepts a parent entry, so fields
/// can be nested.
/// </summary>
public class VtkFicheItemData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "VtkFicheItem";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }

    public VtkFicheItemData(string name, InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, Template.Valvovo, pParent) { }

    /// <summary>
    /// A NodeArray entry whose sub-fields are declared by passing Medias as the parent of the next
    /// three entries.
    /// </summary>
    public static VtkFicheItemData Medias = new VtkFicheItemData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment");
    public static VtkFicheItemData Medias_URL = new VtkFicheItemData("url", InfosType.String, "url du media, doit se terminé par l'extension du fichier", Medias);
    public static VtkFicheItemData Medias_Type = new VtkFicheItemData("type", InfosType.String, "type de media, pas utilisé côté application pour le moment", Medias);
    public static VtkFicheItemData Medias_Credits = new VtkFicheItemData("credits", InfosType.String, "Credits liés au média. Pas encore affichés dans l'application.", Medias);

    /// <summary>
    /// Image urls stored as a flat ImageArray, separate from the media nodes.
    /// </summary>
    public static VtkFicheItemData Images = new VtkFicheItemData("images", InfosType.ImageArray, "Urls des images");
}
