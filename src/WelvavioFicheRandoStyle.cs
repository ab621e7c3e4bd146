/// <summary>
/// Clés de style de la fiche randonnée Welvavio (vue de simulation).
/// </summary>
public class WelvavioFicheRandoStyle : InfosEnum
{
    /// <summary>
    /// The name is "WelvavioFicheRando", then "_", then the field name, matching GetRefClassName.
    /// </summary>
    public static readonly WelvavioFicheRandoStyle mainColor = new WelvavioFicheRandoStyle("WelvavioFicheRando_mainColor", InfosType.Color, "Couleur principale (icônes des boutons de simulation, pointeur du profil)");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "WelvavioFicheRando";
    }

    /// <summary>
    /// Main, like VtkMenuChoiceStyle, not TemplateRoot.
    /// </summary>
    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// Template.All is passed here, where the Valvovo key classes pass Template.Valvovo.
    /// </summary>
    public WelvavioFicheRandoStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.All)
    {
    }
}
