/*
 * Simple breadcrumb entry: a clickable title with a background and a separator, colored from the
 * style, that navigates to its node's URL. Init leaves the entry at zero height. OnOpen grows it
 * to 60, and OnClose shrinks it back to 0 and then destroys it, so the entry is unusable after
 * OnClose.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SimpleBreadcrumbStyle : InfosEnum
{
    public static SimpleBreadcrumbStyle BackgroundColor = new SimpleBreadcrumbStyle("SimpleBreadcrumb_background_color", InfosType.Color, "Couleur de fond");
    public static SimpleBreadcrumbStyle SeparatorColor = new SimpleBreadcrumbStyle("SimpleBreadcrumb_separator_color", InfosType.Color, "Couleur de séparation");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "SimpleBreadcrumb";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Breadcrumb;
    }

    public SimpleBreadcrumbStyle(string name, InfosType type, string desc) : base(name, type, desc) { }
}

public class SimpleBreadcrumbData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "SimpleBreadcrumb";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Breadcrumb;
    }

    public SimpleBreadcrumbData(string name, InfosType type, string desc) : base(name, type, desc) { }
}

public class SimpleBreadcrumb : MonoBehaviour, IMenu<SimpleBreadcrumbStyle, SimpleBreadcrumbData>
{

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }

    protected Text mTitle;
    protected Image mBackground;

    protected Style currentStyle;
    
    public bool IsPopup { get; set; }
    public bool IsSelected { get; set; }


    protected GameObject separator;

    public virtual void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        // Initialising again with the same node does nothing, so the Button and its listener are
        // not added a second time.
        if (pDesc == CurrentData)
            return;

        currentStyle = pStyle;
        CurrentData = pDesc;

        gameObject.AddComponent<Button>().onClick.AddListener(() => { OnClick(); });

        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent);
        RectTr.localScale = Vector3.one;
        // Starts collapsed so OnOpen can animate the height up from 0.
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);

        mTitle = transform.Find("Title").GetComponent<Text>();
        mBackground = GetComponent<Image>();

        mTitle.text = pDesc.Name;
        //Set Color
        mBackground.color = pStyle.GetColor(SimpleBreadcrumbStyle.BackgroundColor);

        var colors = GetComponent<Button>().colors;
        // White tints leave the background color unchanged in every button state.
        colors.normalColor = Color.white;
        colors.highlightedColor = Color.white;
        colors.pressedColor = Color.white;
        GetComponent<Button>().colors = colors;

        Style.ApplyOnText("BreadcrumbTitle", mTitle);

        CreateSeparator();
    }

    protected void CreateSeparator()
    {
        // The separator is instantiated once from the "Separator" resource; later calls only
        // recolor it.
        if (separator == null)
        {
            var instance = Instantiate(Resources.Load<GameObject>("Separator"));
            // ignoreLayout keeps any layout group on this entry from positioning the separator.
            instance.AddComponent<LayoutElement>().ignoreLayout = true;
            instance.transform.SetParent(transform);
            separator = instance;
            separator.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
        separator.GetComponent<Image>().color = currentStyle.GetColor(SimpleBreadcrumbStyle.SeparatorColor);
    }
    public IEnumerator OnOpen()
    {
        float lTime = 0;
        float lStartTime = Time.time;
        while (lTime <= 1)
        {
            // Scaled time over 0.31 s: at 0.155 s lTime is 0.5 and the height 30; Lerp clamps past
            // 1, and the first value above 1 ends the loop.
            lTime = (Time.time - lStartTime) / (0.31f);
            RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(0, 60, lTime));
            yield return null;
        }
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60);
    }

    public IEnumerator OnClose()
    {
        float lTime = 0;
        float lStartTime = Time.time;
        while (lTime <= 1)
        {
            // Same shape over 0.3 s, from 60 down to 0; while the time scale is 0, Time.time does
            // not advance and the loop does not end.
            lTime = (Time.time - lStartTime) / (0.3f);
            RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(60, 0, lTime));

            yield return null;
        }
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        // The entry removes its own GameObject once collapsed.
        Destroy(gameObject);
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }

    private void OnClick()
    {
        // A click navigates to this entry's node by its URL.
        BaseApplication.GetInstance().MenuMgr.NavigateTo(CurrentData.Url);
    }
}
