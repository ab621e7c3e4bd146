/*
 * Declares two InfosEnum kinds tied to the SimpleListMenu class in the main menu: one for style
 * entries and one for data entries.
 */
using UnityEngine;

public class SimpleListMenuStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "SimpleListMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// Three color style entries. Each is built from a key name, the Color type and a French
    /// description.
    /// </summary>
    public static SimpleListMenuStyle BackgroundColor = new SimpleListMenuStyle("SimpleListMenu_background_color", InfosType.Color, "Couleur de fond");
    public static SimpleListMenuStyle SeparatorColor = new SimpleListMenuStyle("SimpleListMenu_separator_color", InfosType.Color, "Couleur des séparateurs");
    public static SimpleListMenuStyle SeparatorTextColor = new SimpleListMenuStyle("SimpleListMenu_separator_textColor", InfosType.Color, "Couleur du texte des séparateurs");
    public SimpleListMenuStyle(string name, InfosType type, string desc) : base(name, type, desc)
    {
    }
}

/// <summary>
/// The data counterpart reports the same class name and menu type as the style kind but declares no
/// entries of its own.
/// </summary>
public class SimpleListMenuData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "SimpleListMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public SimpleListMenuData(string name, InfosType type, string desc) : base(name, type, desc)
    {
    }
}
