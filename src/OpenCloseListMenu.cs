/*
 * Extends SimpleListMenu with a toggle in a breadcrumb bar beside the list. When on, the toggle
 * filters the items to those the OpenCloseModule reports as open and mirrors the filter in a 3D
 * display group. Item creation adds an open or closed indicator to items whose behaviour has an
 * open_close function. Closing shows every item again and removes the 3D group and the bar. The
 * class is marked obsolete as an error, so any code using it fails to compile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Obsolete("The case of opening is manage directly in SimpleListMenu", true)]
public class OpenCloseListMenu : SimpleListMenu
{
    const string cOpenCloseIndicator = "OpenCloseIndicator";
    const string cOpenAllButton_Breadcrumb = "OpenAllButton_Breadcrumb";

    const string cOpenImage = "Open";
    const string cCloseImage = "Closed";


    const string cOpenableTag = "open_close";
    const string groupIdForDisp3D = "openCloseList";
    /// <summary>
    /// The breadcrumb bar, moved out of this menu into its parent; it is destroyed in OnClose.
    /// </summary>
    RectTransform FakeBreadcrumbButton;


    /// <summary>
    /// The toggle listener is added before the base creates items and the toggle is forced off
    /// afterwards, so the list starts unfiltered with every child shown in the 3D group.
    /// </summary>
    protected override IEnumerator CreateAllItems()
    {
        if (BaseApplication.GetModule<OpenCloseModule>(out OpenCloseModule module))
        {
            module.Activate();
        }

        FakeBreadcrumbButton = transform.Find(cOpenAllButton_Breadcrumb).GetComponent<RectTransform>();
        // Reparented and made last sibling so that the bar is drawn above the menu, with zero
        // offsets and a 60-pixel height.
        FakeBreadcrumbButton.SetParent(transform.parent);
        FakeBreadcrumbButton.SetAsLastSibling();

        FakeBreadcrumbButton.offsetMin = Vector2.zero;
        FakeBreadcrumbButton.offsetMax = Vector2.zero;
        FakeBreadcrumbButton.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60);

        Toggle toggle = FakeBreadcrumbButton.GetComponentInChildren<Toggle>();
        toggle.onValueChanged.AddListener((bool on) =>
        {
            OnToggleClick(on);
        });

        yield return StartCoroutine(base.CreateAllItems());

        toggle.isOn = false;

        BaseApplication.GetInstance().Disp3D.AddGroup(groupIdForDisp3D, CurrentData.Children);
        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, groupIdForDisp3D);
    }

    void OnToggleClick(bool pValue)
    {
        Select(CurrentData);
        // Items with no state in the module, or when the module is absent, count as closed and are
        // hidden.
        if (pValue)
        {
            List<DataNode> nodes3DToUnshow = new List<DataNode>();
            List<DataNode> nodes3DToShow = new List<DataNode>();

            foreach (var lItem in mCurrentItems)
            {
                bool isChildVisible = false;

                if (BaseApplication.GetModule<OpenCloseModule>(out OpenCloseModule lModule))
                {
                    if (lModule.GetInfoIfExists(lItem.CurrentData.ContentNode["id"].Value, out OpenCloseModule.OpenState lCurrentState))
                    {
                        isChildVisible = lCurrentState == OpenCloseModule.OpenState.OPEN;
                    }
                }

                lItem.RectTr.gameObject.SetActive(isChildVisible);
                // Only nodes with a map object go into the 3D show and hide lists.
                if (lItem.CurrentData.MapObject != null)
                {
                    if (isChildVisible)
                    {
                        nodes3DToShow.Add(lItem.CurrentData);
                    }
                    else
                    {
                        nodes3DToUnshow.Add(lItem.CurrentData);
                    }
                }
            }

            BaseApplication.GetInstance().Disp3D.ShowData(nodes3DToShow, groupIdForDisp3D);
            BaseApplication.GetInstance().Disp3D.HideData(nodes3DToUnshow, groupIdForDisp3D);
        }
        else
        {
            // Turning the filter off restores every item and shows all children in 3D.
            foreach (var lItem in mCurrentItems)
            {
                lItem.RectTr.gameObject.SetActive(true);
            }

            BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, groupIdForDisp3D);

        }
    }

    protected override IMenu<InfosEnum, InfosEnum> CreateItem(DataNode pNode, Transform parent = null, string overideTemplate = "", Style overrideStyle = null)
    {
        var item = base.CreateItem(pNode);

        var lFunctions = pNode.Behaviour.FunctionsNode;
        if (lFunctions[cOpenableTag] != null)
        {
            if (BaseApplication.GetModule<OpenCloseModule>(out OpenCloseModule lModule))
            {
                if (lModule.GetInfoIfExists(item.CurrentData.ContentNode["id"].Value, out OpenCloseModule.OpenState lState))
                {
                    var indicator = Resources.Load<GameObject>(cOpenCloseIndicator);
                    if (indicator != null)
                    {
                        var indicatorInstance = Instantiate(indicator);
                        indicatorInstance.transform.SetParent(item.RectTr);

                        if (lState == OpenCloseModule.OpenState.OPEN)
                        {
                            indicatorInstance.GetComponent<Image>().sprite = Resources.Load<Sprite>(cOpenImage);
                        }
                        else
                        {
                            indicatorInstance.GetComponent<Image>().sprite = Resources.Load<Sprite>(cCloseImage);
                        }
                        // Placed 35 pixels left of the item's anchor.
                        indicatorInstance.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-35, 0, 0);
                    }
                    else
                    {
                        Debug.LogError("No prefab named : "+ cOpenCloseIndicator);
                    }
                }
            }
        }
        return item;
    }

    public override IEnumerator OnClose()
    {
        try
        {
            // Exceptions here are swallowed so that the 3D group is still removed and the base
            // close still runs.
            FakeBreadcrumbButton.GetComponentInChildren<Toggle>().onValueChanged.RemoveAllListeners();

            foreach (var lItem in mCurrentItems)
            {
                lItem.RectTr.gameObject.SetActive(true);
            }
        }
        catch
        {

        }

        BaseApplication.GetInstance().Disp3D.RemoveGroup(groupIdForDisp3D, CurrentData.Children);


        yield return base.OnClose();
        try
        {
            // If the filter was on when closing, a saved scroll position for this data is set to
            // 1.
            if (FakeBreadcrumbButton.GetComponentInChildren<Toggle>().isOn && saveScrollPositionByData.ContainsKey(CurrentData))
            {
                saveScrollPositionByData[CurrentData] = 1;
            }
        }
        catch
        {

        }
        Destroy(FakeBreadcrumbButton.gameObject);
        Destroy(this.gameObject);
    }

    public override void Select(DataNode pNode)
    {
        base.Select(pNode);
    }
}
