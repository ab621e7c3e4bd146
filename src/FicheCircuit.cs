/*
 * Circuit page built on FicheRando, with style and data descriptors that point to the
 * "FicheCircuit" class. The page lists each child node as a 60-high item under "POIContent" and
 * shows the child on the map through its module. Clicking an item navigates to that child. Closing
 * runs each item's close in turn, then the base close, then hides the children on the map.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FicheCircuitStyle : FicheRandoStyle
{
    public override string GetRefClassName()
    {
        return "FicheCircuit";
    }
    public FicheCircuitStyle(string name, InfosType type, string desc) : base(name, type, desc) { }
}
public class FicheCircuitData : FicheRandoData
{
    public override string GetRefClassName()
    {
        return "FicheCircuit";
    }
    public FicheCircuitData(string name, InfosType type, string desc) : base(name, type, desc, null) { }
}

public class FicheCircuit : FicheRando, IMenu<FicheCircuitStyle, FicheCircuitData>
{
    private RectTransform menuPart;
    private Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>> mMenusByData;
    private List<IMenu<InfosEnum, InfosEnum>> mItems;

    public override void Init(DataNode pData, Transform pParent, Style pStyle)
    {
        // Initialising again with the node already shown does nothing, so items and map objects
        // are not created twice.
        if (pData == CurrentData)
            return;

        base.Init(pData, pParent, pStyle);
        menuPart = transform.Find("POIContent").GetComponent<RectTransform>();
        mItems = new List<IMenu<InfosEnum, InfosEnum>>();
        mMenusByData = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>>();
        for (int i = 0; i < CurrentData.Children.Count; i++)
        {
            DataNode lNode = CurrentData.Children[i];
            IMenu<InfosEnum, InfosEnum> menu = CreateItem(lNode);
            // Only non-null menus are indexed by node; mItems itself is filled inside CreateItem.
            if (menu != null)
                mMenusByData.Add(lNode, menu);
            if (lNode.MapObject != null && lNode.MapObject.RefModule!=null)
                lNode.MapObject.RefModule.Show(lNode);
        }
    }
    protected IMenu<InfosEnum, InfosEnum> CreateItem(DataNode pNode)
    {
        GameObject lObject;
        IMenu<InfosEnum, InfosEnum> lItem = (IMenu<InfosEnum, InfosEnum>)Utils.CreateObjectWithInterface(pNode.Behaviour.MenuItemTemplate, typeof(IMenu<InfosEnum, InfosEnum>), out lObject);
        // When no object comes back the child gets no list item.
        if (lObject == null)
            return null;

        // The click handler is wired only when the template carries a Button.
        if (lObject.GetComponent<Button>() != null)
            lObject.GetComponent<Button>().onClick.AddListener(() => { OnItemClick(lItem); });
        lItem.Init(pNode, menuPart, pNode.Behaviour.MenuItemStyle);
        lObject.transform.SetParent(menuPart);
        lObject.transform.localScale = Vector3.one;
        lItem.RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60);
        mItems.Add(lItem);
        return lItem;
    }


    private void OnItemClick(IMenu<InfosEnum, InfosEnum> pItem)
    {
        BaseApplication.GetInstance().MenuMgr.NavigateTo(pItem.CurrentData);
    }
    public override IEnumerator OnClose()
    {
        for (int i = 0; i < mItems.Count; i++)
        {
            // Items close one after another, each nested coroutine finishing before the next
            // starts.
            yield return mItems[i].OnClose();
        }
        yield return base.OnClose();
        for (int i = 0; i < CurrentData.Children.Count; i++)
        {
            // An exception from one child, for instance one without a map object, is swallowed so
            // the remaining children are still hidden.
            try { CurrentData.Children[i].MapObject.Hide(); }
            catch { }
        }
    }
}
