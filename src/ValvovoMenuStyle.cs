/// <summary>
/// Css du menu vertical Valvovo (style "ValvovoMenu").
/// </summary>
public class ValvovoMenuStyle : InfosEnum
{
    /// <summary>
    /// Each key's name is the reference name "ValvovoMenu", then "_", then the field name; its
    /// description opens with the image size, 1080x1920 here.
    /// </summary>
    public static readonly ValvovoMenuStyle backgroundImage = new ValvovoMenuStyle("ValvovoMenu_backgroundImage", InfosType.Image, "(1080x1920) Image de fond, recadrée pour remplir la zone");
    public static readonly ValvovoMenuStyle BackButton = new ValvovoMenuStyle("ValvovoMenu_backButton", InfosType.Image, "(1080x100) Image de fond du bouton retour");
    public static readonly ValvovoMenuStyle mainColor = new ValvovoMenuStyle("ValvovoMenu_mainColor", InfosType.Color, "Couleur principale (bouton retour)");
    public static readonly ValvovoMenuStyle backgroundMenu = new ValvovoMenuStyle("ValvovoMenu_backgroundMenu", InfosType.Image, "(1080x1560) Image de fond de la zone des menus");
    public static readonly ValvovoMenuStyle logo = new ValvovoMenuStyle("ValvovoMenu_logo", InfosType.Image, "(1080x230) Logo");
    /// <summary>
    /// Unlike the other image keys, its description gives no size.
    /// </summary>
    public static readonly ValvovoMenuStyle partners = new ValvovoMenuStyle("ValvovoMenu_partners", InfosType.Image, "Image des partenaires sur l'image de fond, masquée si absente");

    /// <summary>
    /// Style, not Data as in VtkMenuChoiceData, so these keys are read from a style.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "ValvovoMenu";
    }

    /// <summary>
    /// TemplateRoot, where VtkMenuChoiceStyle returns Main.
    /// </summary>
    public override MenuType GetMenuType()
    {
        return MenuType.TemplateRoot;
    }

    /// <summary>
    /// Every key passes Template.Valvovo to the base; WelvavioFicheRandoStyle passes Template.All
    /// instead.
    /// </summary>
    public ValvovoMenuStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.Valvovo)
    {
    }
}
