/// <summary>
/// Clés de style des types de vélo.
/// </summary>
public class BikeTypeStyle : InfosEnum
{
    /// <summary>
    /// Both bike keys are images; "(50x50)" in the description gives the expected icon size.
    /// </summary>
    public static readonly BikeTypeStyle VTT = new BikeTypeStyle("BikeType_vtt", InfosType.Image, "(50x50) Icone VTT");
    public static readonly BikeTypeStyle Cyclo = new BikeTypeStyle("BikeType_cyclo", InfosType.Image, "(50x50) Icone vélo de route");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "BikeType";
    }

    /// <summary>
    /// These keys report MenuType.Other, not a template root, unlike the menu style classes.
    /// </summary>
    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    /// <summary>
    /// Every key is built with Template.All, so it is not limited to any one template.
    /// </summary>
    public BikeTypeStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.All)
    {
    }
}
