/// <summary>
/// Clés de style du menu de premier choix (lues dans le style principal des noeuds "home" et "home_office").
/// </summary>
public class VtkMenuChoiceStyle : InfosEnum
{
    public static readonly VtkMenuChoiceStyle backgroundImage = new VtkMenuChoiceStyle("VtkMenuChoice_backgroundImage", InfosType.Image, "(1080x490) Image de fond du bouton menant au noeud");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "VtkMenuChoice";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkMenuChoiceStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.Valvovo)
    {
    }
}
