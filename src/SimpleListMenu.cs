/*
 * Builds a scrolling list menu for a data node. Init places and colours the view, then starts a
 * coroutine that reloads the open/close states. It then adds a labelled separator and the item
 * views for each non-empty group from FilterSortAndPackChildren, and restores the vertical scroll
 * position saved for that node. OnClose stores that position in a static dictionary keyed by node,
 * so it outlives the destroyed menu and is reused by the next menu opened on the same node.
 * CreateItem adds an open or closed indicator to items whose node has open_close functions and a
 * known state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu liste simple : les enfants du noeud triés et regroupés (pack_mode), un séparateur portant le libellé de chaque groupe.
/// La position de défilement est gardée par noeud.
/// </summary>
public class SimpleListMenu : BaseListBehavior, IMenu<SimpleListMenuStyle, SimpleListMenuData>
{
    #region Consts
    private const string cSeparatorView = "PackSeparator";
    private const string cNoPack = "nopack";
    private const string cOpenCloseIndicator = "OpenCloseIndicator";
    private const string cOpenImage = "Open";
    private const string cCloseImage = "Closed";
    private const string cOpenableTag = "open_close";
    #endregion

    #region Members
    /// <summary>Position de défilement verticale mémorisée par donnée</summary>
    protected static Dictionary<DataNode, float> saveScrollPositionByData = new Dictionary<DataNode, float>();

    /// <summary>Items affichés</summary>
    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();

    private Style mStyle;
    private ScrollRect mScroll;
    #endregion

    #region Properties
    public DataNode CurrentData { get; set; }
    public RectTransform RectTr { get; set; }
    public bool IsPopup { get { return false; } }
    public bool IsSelected { get; set; }
    #endregion

    #region IMenu
    public void Init(DataNode pData, Transform pParent, Style pStyle)
    {
        CurrentData = pData;
        mStyle = pStyle;
        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent);
        // Zero offsets put the rect's edges exactly on its anchors, so it covers the area its
        // anchors define in the new parent.
        RectTr.offsetMin = RectTr.offsetMax = Vector2.zero;
        RectTr.localScale = Vector3.one;
        GetComponent<Image>().color = pStyle.GetColor(SimpleListMenuStyle.BackgroundColor);
        // First ScrollRect on this object or its children; OnClose and CreateAllItems both read
        // and write its position.
        mScroll = GetComponentInChildren<ScrollRect>();
        StartCoroutine(CreateAllItems());
    }

    public IEnumerator OnOpen()
    {
        yield return null;
    }

    public virtual IEnumerator OnClose()
    {
        // Saved before destruction so that a later menu on the same node can scroll back here;
        // saving again for the same node overwrites the value.
        saveScrollPositionByData[CurrentData] = mScroll.normalizedPosition.y;
        mCurrentItems.Clear();
        Destroy(gameObject);
        yield return null;
    }

    public virtual void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }
    #endregion

    /// <summary>Relit les états d'ouverture, crée un séparateur par groupe non vide puis les items du groupe, et revient à la position gardée</summary>
    protected virtual IEnumerator CreateAllItems()
    {
        OpenCloseModule lOpenClose;
        if (BaseApplication.GetModule(out lOpenClose))
        {
            // Waits for the module's Load coroutine to finish, so that GetInfoIfExists in
            // CreateItem sees the freshly loaded states.
            yield return lOpenClose.Load();
        }
        yield return null;
        Transform lContent = mScroll.transform.Find("Viewport/Content");
        foreach (KeyValuePair<string, List<DataNode>> lPack in FilterSortAndPackChildren(CurrentData))
        {
            // An empty group gets neither a separator nor items.
            if (lPack.Value.Count == 0)
            {
                continue;
            }
            // Nodes grouped under "nopack" are listed without a separator above them.
            if (lPack.Key != cNoPack)
            {
                GameObject lSeparator = Instantiate(Resources.Load<GameObject>(cSeparatorView));
                lSeparator.transform.SetParent(lContent);
                lSeparator.GetComponent<Image>().color = mStyle.GetColor(SimpleListMenuStyle.SeparatorColor);
                Text lLabel = lSeparator.GetComponentInChildren<Text>();
                lLabel.text = lPack.Key;
                lLabel.color = mStyle.GetColor(SimpleListMenuStyle.SeparatorTextColor);
            }
            foreach (DataNode lNode in lPack.Value)
            {
                IMenu<InfosEnum, InfosEnum> lItem = CreateItem(lNode, lContent);
                // Nodes for which the base class returns no item are simply left out of
                // mCurrentItems.
                if (lItem != null)
                {
                    mCurrentItems.Add(lItem);
                }
            }
        }
        // Applied only after every item has been added; a node never closed before keeps the
        // ScrollRect's default position.
        if (saveScrollPositionByData.ContainsKey(CurrentData))
        {
            mScroll.normalizedPosition = new Vector2(mScroll.normalizedPosition.x, saveScrollPositionByData[CurrentData]);
        }
    }

    /// <summary>Un item dont les fonctions ont open_close et dont l'état d'ouverture est connu porte l'indicateur Open ou Closed</summary>
    protected override IMenu<InfosEnum, InfosEnum> CreateItem(DataNode pNode, Transform parent = null, string overideTemplate = "", Style overrideStyle = null)
    {
        IMenu<InfosEnum, InfosEnum> lItem = base.CreateItem(pNode, parent, overideTemplate, overrideStyle);
        OpenCloseModule lModule;
        OpenCloseModule.OpenState lState;
        // Checked in order with short-circuit: no item, no open_close function, no module, or no
        // known state for the content id each return the item without an indicator.
        if (lItem != null && pNode.Behaviour.FunctionsNode[cOpenableTag] != null && BaseApplication.GetModule(out lModule) && lModule.GetInfoIfExists(pNode.ContentNode["id"].Value, out lState))
        {
            GameObject lIndicator = Instantiate(Resources.Load<GameObject>(cOpenCloseIndicator), lItem.RectTr);
            // OPEN uses the "Open" sprite; any other state uses "Closed".
            lIndicator.GetComponent<Image>().sprite = Resources.Load<Sprite>(lState == OpenCloseModule.OpenState.OPEN ? cOpenImage : cCloseImage);
            ((RectTransform)lIndicator.transform).anchoredPosition3D = new Vector3(-35, 0, 0);
        }
        return lItem;
    }
}
