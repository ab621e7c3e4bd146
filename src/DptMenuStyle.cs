/// <summary>
/// Definit la css de l'arbo departementale
/// </summary>
public class DptMenuStyle : InfosEnum
{
    /// <summary>
    /// Every entry is bound to the Departemental template; only name, value type and description
    /// vary.
    /// </summary>
    public DptMenuStyle(string name, InfosType type, string description) : base(name, type, description, Template.Departemental)
    {
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    /// <summary>
    /// Style values are grouped under the DepartementalMenu class name, which is also the prefix of
    /// every entry name below.
    /// </summary>
    public override string GetRefClassName()
    {
        return "DepartementalMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.TemplateRoot;
    }

    /// <summary>
    /// Each static field declares one configurable style key; image descriptions give the expected
    /// pixel size, such as 1000x130 for the logo.
    /// </summary>
    public static DptMenuStyle mainColor = new DptMenuStyle("DepartementalMenu_mainColor", InfosType.Color, "Couleur principale de l'application");
    public static DptMenuStyle secondaryColor = new DptMenuStyle("DepartementalMenu_secondaryColor", InfosType.Color, "Couleur secondaire de l'appplication");
    public static DptMenuStyle Logo = new DptMenuStyle("DepartementalMenu_logo", InfosType.Image, "(1000x130) Image affichée sur la page d'accueil en en-tête");
    public static DptMenuStyle Header = new DptMenuStyle("DepartementalMenu_header", InfosType.Image, "(784x130) Image d'en tête pendant la navigation");
    public static DptMenuStyle SwitchButton = new DptMenuStyle("DepartementalMenu_switchSizeButton", InfosType.Image, "(53x118) Image de fond du bouton pour réduire/agrandir le menu");
    public static DptMenuStyle SwitchArrow = new DptMenuStyle("DepartementalMenu_switchSizeArrow", InfosType.Image, "(20x24) Fléche dans le bouton pour réduire/agrandir le menu");
    public static DptMenuStyle home = new DptMenuStyle("DepartementalMenu_homeIcon", InfosType.Image, "(50x50) Icone Accueil");
    public static DptMenuStyle homeColorBg = new DptMenuStyle("DepartementalMenu_homeColorBg", InfosType.Color, "Couleur du fond du bouton accueil");
    public static DptMenuStyle back = new DptMenuStyle("DepartementalMenu_backIcon", InfosType.Image, "(50x50) Icone retour");
    public static DptMenuStyle backColorBg = new DptMenuStyle("DepartementalMenu_backColorbg", InfosType.Color, "Couleur du fond du bouton retour");
    public static DptMenuStyle mainMenuBgColor = new DptMenuStyle("DepartementalMenu_MainMenuBgColor", InfosType.Color, "Couleur de fond du menu principal (accueil)");
    /// <summary>
    /// Per its description, the stored key needs a language suffix, e.g.
    /// DepartementalMenu_homeText-fr for French; dptButtonText follows the same rule.
    /// </summary>
    public static DptMenuStyle homeText = new DptMenuStyle("DepartementalMenu_homeText", InfosType.String, "! doit être suffixé par la langue (ex : DepartementalMenu_homeText-fr) ! Phrase affichée sur la homepage entre le header et les premiers menus");
    /// <summary>
    /// Per its description, this image is a launch button when an OT tree exists and only
    /// decoration otherwise.
    /// </summary>
    public static DptMenuStyle homeDptButtonBg = new DptMenuStyle("DepartementalMenu_dptButtonBg", InfosType.Image, "(1000x300) Image en bas de la home page permettant de lancer l'arbo departementale s'il y a une arbo OT. Image de déco sinon.");

    public static DptMenuStyle homeDptButtonText = new DptMenuStyle("DepartementalMenu_dptButtonText", InfosType.String, "! doit être suffixé par la langue (ex : DepartementalMenu_dptButtonText-fr) !  Texte sur le bouton (si nécessaire)");
    public static DptMenuStyle homeDptButtonTextStyle = new DptMenuStyle("DepartementalMenu_dptButtonTextStyle", InfosType.String, "Style du texte dptButtonText");
    /// <summary>
    /// A Vector4 margin for the text inside the 1000x300 button image.
    /// </summary>
    public static DptMenuStyle homeDptButtonText_margin = new DptMenuStyle("DepartementalMenu_dptButtonTextMargin", InfosType.Vector4, "Margin du texte dans le bouton (qui a une taille de 1000x300)");

    /// <summary>
    /// One right-arrow image serves both scroll directions; per its description, the left arrow is
    /// the same icon turned 180 degrees and appears only past 4 menus.
    /// </summary>
    public static DptMenuStyle homeDpt_ArrowIcon = new DptMenuStyle("DepartementalMenu_dptHomeRightArrow", InfosType.Image, "(60x60) Icone de la flèche droite s'il y a plus de 4 menus pour le défilement, on utilisera la même icône avec une rotation de 180 pour la gauche");
    public static DptMenuStyle homeDpt_ArrowColor = new DptMenuStyle("DepartementalMenu_dptHomeArrowColor", InfosType.Color, "Couleur des flèches de défilement de la home page");
}
