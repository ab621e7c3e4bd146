/// <summary>
/// Clés de style d'un label (chaque label d'une fiche est le nom d'un style).
/// </summary>
public class LabelStyle : InfosEnum
{
    public static readonly LabelStyle Icon = new LabelStyle("Label_icon", InfosType.Image, "(50x50) Icone du label");
    public static readonly LabelStyle Text = new LabelStyle("Label_text", InfosType.String, "Texte du label");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Label";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public LabelStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.All)
    {
    }
}
