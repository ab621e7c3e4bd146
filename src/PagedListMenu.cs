/*
 * Lays a node's filtered and sorted children out as horizontal pages of a scroll view. Each page
 * is a clone of Content's first child and holds as many 60-pixel rows as fit its height. Items are
 * built lazily: only the current page and its two neighbours hold items, while the others hand
 * theirs to the menu manager's trash. Scrolling and the Paging control both call SetItemForPages,
 * and the scroll listener is removed while Paging moves. The last page is saved per node in a
 * static dictionary on close and restored on the next Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PagedListMenuStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "PagedListMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public PagedListMenuStyle(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }
    public static PagedListMenuStyle PageChip = new PagedListMenuStyle("PagedListMenu_pageChip", InfosType.Image, "Puce utilisée pour la pagination");
    public static PagedListMenuStyle PageChip_Color = new PagedListMenuStyle("PagedListMenu_pageChip_color", InfosType.Color, "Couleur de la puce");
}

public class PagedListMenuData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "PagedListMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public PagedListMenuData(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }
}

public class PagedListMenu : BaseListBehavior, IMenu<PagedListMenuStyle, PagedListMenuData>, IResizable
{
    /// <summary>
    /// Last page shown for each data node, shared by all instances.
    /// </summary>
    static Dictionary<DataNode, int> SavePaged = new Dictionary<DataNode, int>();

    /// <summary>
    /// Resets to page 0 every saved node whose url is not a substring of url. With url "a/b/c", a
    /// node at "a/b" keeps its page and one at "x" is reset. Exceptions, such as from a null url,
    /// are swallowed.
    /// </summary>
    public static void ClearSavePosition(string url)
    {
        try
        {
            foreach (var elt in new List<DataNode>(SavePaged.Keys))
            {
                if (!url.Contains(elt.Url))
                    SavePaged[elt] = 0;
            }
        }
        catch { }
    }

    ScrollRect scroll;
    public DataNode CurrentData { get; set; }
	public RectTransform RectTr { get; set; }
    Style currentStyle;

    public bool IsPopup { get { return false; } }
    public bool IsSelected { get; set; }

    RectTransform Content;
    int currentPage;
    protected const int itemHeight = 60;

    int itemCountByPage;
    List<DataNode> currentNodes = new List<DataNode>();
    Dictionary<int, List<IMenu<InfosEnum, InfosEnum>>> mMenusByPage = new Dictionary<int, List<IMenu<InfosEnum, InfosEnum>>>();

    Paging mPaging;
    bool mIsInit;

    public virtual void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        // Initialising again with the same node does nothing.
        if (pDesc == CurrentData)
            return;
        // The Paging callbacks are wired once per instance.
        if (mPaging == null)
        {
            mPaging = GetComponentInChildren<Paging>(true);
            mPaging.BeforeGoto = BeforeGoto;
            mPaging.AfterGoto = AfterGoto;
        }

        currentStyle = pStyle;
		CurrentData = pDesc;
        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent);
        RectTr.offsetMin = new Vector2(0, 0);
        RectTr.offsetMax = new Vector2(0, 0);
		RectTr.localScale = Vector3.one;
        
		Content = transform.Find("Scroll View/Viewport/Content").GetComponent<RectTransform>();
        scroll = GetComponentInChildren<ScrollRect>();
        StartCoroutine(InitItems());
    }

    private void BeforeGoto(int pPage)
    {
        // The scroll listener is removed so that the programmatic scroll does not trigger its own
        // reload. Running loads are stopped and switchingPage is cleared, since a stopped
        // SetItemForPages would leave it set.
        if (mIsInit)
        {
            scroll.onValueChanged.RemoveListener(ScrollValueChanged);
            StopAllCoroutines();
            switchingPage = false;
            StartCoroutine(SetItemForPages(pPage, false));
        }
    }

    private void AfterGoto()
    {
        if (mIsInit)
        {
            scroll.onValueChanged.AddListener(ScrollValueChanged);
        }
    }

    private void ScrollValueChanged(Vector2 position)
    {
        // The page index is the horizontal scroll fraction scaled to the page count; with 3 pages,
        // x = 0.6 gives round(1.2) = 1.
        if (currentPage != Mathf.RoundToInt(position.x * (Content.childCount - 1)))
        {
            StartCoroutine(SetItemForPages(Mathf.RoundToInt(position.x * (Content.childCount - 1))));
        }
    }

    IEnumerator InitItems()
    {
        // Two frames and a forced rebuild let Content's rect reach its final height before rows
        // are counted.
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTr);
        yield return null;
        currentNodes = FilterAndSortChildren(CurrentData);

        GameObject itemPref = Content.GetChild(0).gameObject;

        // Example: a 250-pixel-high Content gives floor(250 / 60) = 4 rows per page, and 10 nodes
        // give ceil(10 / 4) = 3 pages.
        int contentWidth = (int)Content.rect.height;
        int pageCount = Mathf.FloorToInt(contentWidth / itemHeight);
        int totalPages = Mathf.CeilToInt((float)currentNodes.Count / (float)pageCount);

        GetComponentInChildren<ScrollWithSwipe>().PagesCount = totalPages;

        itemCountByPage = Mathf.FloorToInt(contentWidth / (float)itemHeight);
        if (!mMenusByPage.ContainsKey(0))
        {
            mMenusByPage.Add(0, new List<IMenu<InfosEnum, InfosEnum>>());
        }

        if (mPaging != null)
        {
            mPaging.SetPages(RectTr.parent as RectTransform, scroll, totalPages,
                currentStyle.GetSprite(PagedListMenuStyle.PageChip), currentStyle.GetColor(PagedListMenuStyle.PageChip_Color));
        }

        // Page 0 is the existing first child, so only totalPages - 1 clones are added.
        for (int i = 1; i < totalPages; i++)
        {
            GameObject contentPref = Instantiate(itemPref);
            contentPref.transform.SetParent(Content);
            if (!mMenusByPage.ContainsKey(i))
            {
                mMenusByPage.Add(i, new List<IMenu<InfosEnum, InfosEnum>>());
            }
        }

        int pageToGo = 0;
        if (SavePaged.ContainsKey(CurrentData))
        {
            pageToGo = SavePaged[CurrentData];
        }
        // Items are built before the scroll listener is added, and mIsInit is set last, so
        // BeforeGoto and AfterGoto ignore Paging moves until loading ends.
        yield return StartCoroutine(SetItemForPages(pageToGo, true));

        scroll.onValueChanged.AddListener(ScrollValueChanged);

        mIsInit = true;
    }

    bool switchingPage;

    /// <summary>
    /// switchingPage makes overlapping calls return at once instead of queueing.
    /// </summary>
    IEnumerator SetItemForPages(int pageIndex, bool init = false)
    {
        if (switchingPage)
            yield break;
        switchingPage = true;
        
        if (init && mPaging != null && pageIndex != 0)
            mPaging.GoToPage(pageIndex + 1, true);

        for (int i = 0; i < Content.childCount; i++)
        {
            // Pages more than one away from pageIndex give their items to the trash and are
            // emptied.
            if (i < pageIndex - 1 || i > pageIndex + 1)
            {
                for (int j = 0; j < mMenusByPage[i].Count; j++)
                {
                    mMenusByPage[i][j].RectTr.SetParent(BaseApplication.GetInstance().MenuMgr.Trash);
                }
                mMenusByPage[i].Clear();
            }
            else
            {
                if (mMenusByPage[i].Count == 0)
                {
                    int indexData;
        
                    // The start index reduces to i * itemCountByPage; with 4 rows per page, child
                    // 1 gets nodes 4 to 7, stopping early at the end of the list. One item is
                    // created per frame.
                    for (indexData = pageIndex * itemCountByPage + ((i - pageIndex) * itemCountByPage); indexData < pageIndex * itemCountByPage + ((i - pageIndex) * itemCountByPage) + itemCountByPage && indexData < currentNodes.Count; indexData++)
                    {
                        var itemMenu = CreateItem(currentNodes[indexData], Content.GetChild(i));
                        mMenusByPage[i].Add(itemMenu);
                        yield return null;
                    }
                }
            }
        }
        currentPage = pageIndex;

        switchingPage = false;
    }

    /// <summary>Pages de pSize.y lignes : la hauteur des pages s'anime, puis les items et les puces des pages sont refaits</summary>
    public IEnumerator Resize(Vector2 pSize, float pDuration)
    {
        // Does nothing before the first load has ended.
        if (!mIsInit)
            yield break;
        yield return new UIAnim_ChangeSize(pDuration, Content, new Vector2(0, pSize.y * itemHeight), InterpolationType.Lerp, 0f, false, true).DoAnimation();

        // After the height animation, the listener, items, extra pages, Paging control and saved
        // page are all torn down, and InitItems rebuilds with the new height.
        mIsInit = false;
        scroll.onValueChanged.RemoveListener(ScrollValueChanged);
        foreach (List<IMenu<InfosEnum, InfosEnum>> lItems in mMenusByPage.Values)
            lItems.ForEach(m => m.RectTr.SetParent(BaseApplication.GetInstance().MenuMgr.Trash));
        mMenusByPage.Clear();
        for (int i = 1; i < Content.childCount; i++)
            Destroy(Content.GetChild(i).gameObject);
        if (mPaging != null)
            Destroy(mPaging.gameObject);
        // The replacement Paging gets the same callbacks as the first.
        mPaging = new GameObject("Paging").AddComponent<RectTransform>().gameObject.AddComponent<Paging>();
        mPaging.BeforeGoto = BeforeGoto;
        mPaging.AfterGoto = AfterGoto;
        SavePaged.Remove(CurrentData);
        yield return InitItems();
    }

	public virtual IEnumerator OnClose()
	{
        if(mPaging != null && mPaging.gameObject != null)
			Destroy(mPaging.gameObject);

        // The current page is saved before destruction so that the next Init on this node restores
        // it.
        if(!SavePaged.ContainsKey(CurrentData))
			SavePaged.Add(CurrentData,0);
		SavePaged[CurrentData] = currentPage;
        Deselect(CurrentData);
        yield return null;
        Destroy(gameObject);
	}

	public virtual IEnumerator OnOpen()
	{
        yield return null;
    }

    public virtual void Select(DataNode pNode)
    {
        
    }

    public void Deselect(DataNode pNode)
    { 

    }
}
