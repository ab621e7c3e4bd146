/// <summary>
/// Clés de style des objets 3D posés sur la carte. Track_ObjectStyle en dérive.
/// </summary>
public class Object3DStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Object3D";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MapObject;
    }

    public Object3DStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.All)
    {
    }
}
