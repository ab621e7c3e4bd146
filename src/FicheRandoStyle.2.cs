/// <summary>
/// Clés de style de la fiche randonnée (FicheRando). FicheCircuitStyle en dérive.
/// Le fichier FicheRandoStyle.cs du premier commit ne contient que FicheBaseStyle, FicheServiceBaseStyle et FicheServiceBaseData.
/// </summary>
public class FicheRandoStyle : InfosEnum
{
    public static readonly FicheRandoStyle FicheBlocColor = new FicheRandoStyle("FicheRando_blocColor", InfosType.Color, "Couleur de fond du bloc d'infos (distance, durée, dénivelé)");
    public static readonly FicheRandoStyle Notation = new FicheRandoStyle("FicheRando_notation_icon", InfosType.Image, "(30x58) Image utilisée pour la notation de la difficulté");
    public static readonly FicheRandoStyle Notation_off = new FicheRandoStyle("FicheRando_notation_icon_off", InfosType.Image, "(30x58) Image utilisée pour la notation (version 'éteinte' permettant de visualiser la notation maximale)");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "FicheRando";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public FicheRandoStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.Komura)
    {
    }
}
