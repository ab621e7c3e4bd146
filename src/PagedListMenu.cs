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
