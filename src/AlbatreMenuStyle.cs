/// <summary>
/// Css du menu Albatre (style "AlbatreMenu").
/// </summary>
public class AlbatreMenuStyle : InfosEnum
{
    /// <summary>
    /// The only style key declared here; it is typed as a color and, like any key made by the
    /// constructor, is available to every template.
    /// </summary>
    public static readonly AlbatreMenuStyle MobiliteColor = new AlbatreMenuStyle("AlbatreMenu_mobiliteColor", InfosType.Color, "Couleur de la recherche d'itinéraire (mobilité)");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbatreMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.TemplateRoot;
    }

    /// <summary>
    /// Always passes Template.All to InfosEnum along with the name, type and description.
    /// </summary>
    public AlbatreMenuStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.All)
    {
    }
}
