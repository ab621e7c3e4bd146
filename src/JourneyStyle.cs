/// <summary>
/// Clés de style des types de trajet (lues dans le style "BikeType").
/// </summary>
public class JourneyStyle : InfosEnum
{
    /// <summary>
    /// Each key names an image of about 50x50 in the style.
    /// </summary>
    public static readonly JourneyStyle AllerSimple = new JourneyStyle("Journey_allerSimple", InfosType.Image, "(50x50) Icone du trajet aller simple");
    public static readonly JourneyStyle AllerRetour = new JourneyStyle("Journey_allerRetour", InfosType.Image, "(50x50) Icone du trajet aller-retour");
    public static readonly JourneyStyle Boucle = new JourneyStyle("Journey_boucle", InfosType.Image, "(50x50) Icone du trajet en boucle");

    /// <summary>
    /// Style keys for the "Journey" reference class and the Other menu type; the constructor fixes
    /// Template.All and gives no parent.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Journey";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public JourneyStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.All)
    {
    }
}
