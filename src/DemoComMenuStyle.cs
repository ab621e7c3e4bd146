using UnityEngine;

/// <summary>
/// Css d'affichage des menus DemoCom : Définit les différents types de style disponibles
/// </summary>
public class DemoComMenuStyle : InfosEnum
{ 
    /// <summary>
    /// Available to all templates, unlike the departmental styles.
    /// </summary>
    public DemoComMenuStyle(string name, InfosType type, string description) : base(name, type, description, Template.All)
    {
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "DemoComMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.TemplateRoot;
    }

    /// <summary>
    /// Read by SetVideo; only the file name of this value, without folder or extension, selects the
    /// video.
    /// </summary>
    public static DemoComMenuStyle Video = new DemoComMenuStyle("DemoComMenu_video", InfosType.Video, "video sur la page d'accueil");
}
