/*
 * Breadcrumb entry that adds an icon to SimpleBreadcrumb. The style supplies the sprite and, when
 * set, the icon tint and a background color that replaces the one applied by the base Init. Its
 * data descriptor reuses SimpleBreadcrumbData and only changes the reference class name.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconBreadcrumbStyle: InfosEnum
{
    public static IconBreadcrumbStyle Icon = new IconBreadcrumbStyle("IconBreadcrumb_icon", InfosType.Image, "(50x50) Icone affichée");
    public static IconBreadcrumbStyle IconColor = new IconBreadcrumbStyle("IconBreadcrumb_iconColor", InfosType.Color, "Couleur de l'icône");
    public static IconBreadcrumbStyle BackgroundColor = new IconBreadcrumbStyle("IconBreadcrumb_background_color", InfosType.Color, "Couleur de fond");

    public override string GetRefClassName()
    {
        return "IconBreadcrumb";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Breadcrumb;
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public IconBreadcrumbStyle(string name, InfosType type, string desc) : base(name, type, desc){}
}

public class IconBreadcrumbData : SimpleBreadcrumbData
{
    public override string GetRefClassName()
    {
        return "IconBreadcrumb";
    }

    public IconBreadcrumbData(string name, InfosType type, string desc) : base(name, type, desc){}
}

public class IconBreadcrumb : SimpleBreadcrumb, IMenu<IconBreadcrumbStyle, IconBreadcrumbData>
{
    private Image mIcon;

    public override void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        base.Init(pDesc, pParent, pStyle);
        mIcon = transform.Find("Icon").GetComponent<Image>();
        // The sprite is always taken from the style; the colors below are applied only when the
        // style holds a non-empty value, otherwise the prefab and base colors stay.
        mIcon.sprite = pStyle.GetSprite(IconBreadcrumbStyle.Icon);
        if (pStyle.InfoExistAndNotNullOrEmpty(IconBreadcrumbStyle.IconColor))
            mIcon.color = pStyle.GetColor(IconBreadcrumbStyle.IconColor);

        if (pStyle.InfoExistAndNotNullOrEmpty(IconBreadcrumbStyle.BackgroundColor))
            mBackground.color = pStyle.GetColor(IconBreadcrumbStyle.BackgroundColor);
    }
}
