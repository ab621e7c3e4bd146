/// <summary>
/// Clés de données du menu de premier choix (aucune).
/// </summary>
public class VtkMenuChoiceData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "VtkMenuChoice";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkMenuChoiceData(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.Valvovo)
    {
    }
}
