/// <summary>
/// Clés de style du balisage d'un parcours (style de la fiche, ou style nommé par la donnée).
/// </summary>
public class MarkupStyle : InfosEnum
{
    public static readonly MarkupStyle Balisage_Type = new MarkupStyle("Markup_type", InfosType.Image, "(50x50) Image du balisage");
    public static readonly MarkupStyle Balisage_Color = new MarkupStyle("Markup_color", InfosType.Color, "Couleur du balisage");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Markup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public MarkupStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.All)
    {
    }
}
