/// <summary>
/// Declares the style entries of the VertikeasyBreadcrumb menu as six static instances, each with a
/// name, a value type and a description. The overrides report the Style enumeration kind and the
/// breadcrumb menu type.
/// </summary>
public class VertikeasyBreadcrumbStyle : InfosEnum
{
    /// <summary>
    /// The name strings differ in prefix: the last two use VertikeasyBreadcrumb_ instead of
    /// VertikeasyBreadcrumbStyle_, so copy them exactly as written.
    /// </summary>
    public static VertikeasyBreadcrumbStyle Icon = new VertikeasyBreadcrumbStyle("VertikeasyBreadcrumbStyle_icon", InfosType.Image, "(176x176) Icone affichée sur le poi");
    public static VertikeasyBreadcrumbStyle IconColor = new VertikeasyBreadcrumbStyle("VertikeasyBreadcrumbStyle_iconColor", InfosType.Color, "Couleur de l'icone");
    public static VertikeasyBreadcrumbStyle BackgroundColor = new VertikeasyBreadcrumbStyle("VertikeasyBreadcrumbStyle_Background", InfosType.Color, "Couleur de fond");
    public static VertikeasyBreadcrumbStyle TextColor = new VertikeasyBreadcrumbStyle("VertikeasyBreadcrumbStyle_TextColor", InfosType.Color, "Couleur de texte");
    public static VertikeasyBreadcrumbStyle TextPadding = new VertikeasyBreadcrumbStyle("VertikeasyBreadcrumb_textPadding", InfosType.Vector4, "Padding du texte");
    /// <summary>
    /// Holds the name of another text style to apply, as a string, not the style itself.
    /// </summary>
    public static VertikeasyBreadcrumbStyle TextStyle = new VertikeasyBreadcrumbStyle("VertikeasyBreadcrumb_textStyle", InfosType.String, "Référence sur le style de texte à appliquer");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "VertikeasyBreadcrumb";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Breadcrumb;
    }

    /// <summary>
    /// Passes Template.Vertikeasy and null to the base constructor, as the breadcrumb data class
    /// does.
    /// </summary>
    public VertikeasyBreadcrumbStyle(string name, InfosType type, string desc)
        : base(name, type, desc, Template.Vertikeasy, null) { }
}
