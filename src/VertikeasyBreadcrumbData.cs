/// <summary>
/// Describes breadcrumb data entries for the Vertikeasy template, reporting the Data enumeration
/// kind, the breadcrumb menu type and the VertikeasyBreadcrumb reference class.
/// </summary>
public class VertikeasyBreadcrumbData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "VertikeasyBreadcrumb";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Breadcrumb;
    }

    public VertikeasyBreadcrumbData(string name, InfosType type, string desc)
        : base(name, type, desc, Template.Vertikeasy, null) { }
}
