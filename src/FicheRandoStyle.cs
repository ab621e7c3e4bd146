/*
 * Declares key sets as InfosEnum subclasses. Each static field pairs a key name with a value type
 * and a French description, and each class reports its enumeration type, a reference class name
 * and a menu type. FicheBaseStyle holds colours and images for detail pages, FicheServiceBaseStyle
 * adds service icons, FicheServiceBaseData lists a service card's content keys with nested media
 * fields, and FicheRandoStyle holds the track page's bloc colour and difficulty icons. FicheRando
 * reads the background colour, QR images, medias and the rando keys.
 */
using System;
using UnityEngine;

/*****************************/
/** Constantes **/
/*****************************/
public class FicheBaseStyle : InfosEnum
{
    
    /// <summary>
    /// FicheRando reads this colour twice: as the page background and as the colour passed to the
    /// difficulty block.
    /// </summary>
    public static FicheBaseStyle FicheBackgroundColor = new FicheBaseStyle("Fiche_background_color", InfosType.Color, "Couleur de fond");
    public static FicheBaseStyle openQuote = new FicheBaseStyle("Fiche_openQuote", InfosType.Image, "(20x20) Image des guillemets démarrant la description");
    public static FicheBaseStyle closeQuote = new FicheBaseStyle("Fiche_closeQuote", InfosType.Image, "(20x20) Image des guillemets finissant la description");

    /// <summary>
    /// Image descriptions lead with a width x height size, e.g. 183x267 for this QR backdrop.
    /// </summary>
    public static FicheBaseStyle qr_back = new FicheBaseStyle("Fiche_qr_back", InfosType.Image, "(183x267) Image de fond pour l'appli compagnon");
    public static FicheBaseStyle qr_arrow = new FicheBaseStyle("Fiche_qr_arrow", InfosType.Image, "(86x83) Flèche sur l'image pour l'appli compagnon");

    // --------- Simple Menu Item
    public static FicheBaseStyle availabilityColorOpen = new FicheBaseStyle("SimpleMenuItem_openAvailablity", InfosType.Color, "Couleur de séparation");
    public static FicheBaseStyle availabilityColorClose = new FicheBaseStyle("SimpleMenuItem_closeAvailablity", InfosType.Color, "Couleur de séparation");
    public static FicheBaseStyle availabilityColorUnknown = new FicheBaseStyle("SimpleMenuItem_unknownAvailablity", InfosType.Color, "Couleur de séparation");

    /// <summary>
    /// Here the menu type is Other, while each subclass in this file overrides it with Main.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "FicheBase";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    /// <summary>
    /// Every FicheBaseStyle, and through its constructor every FicheServiceBaseStyle, is created
    /// with the same template value.
    /// </summary>
    public FicheBaseStyle(string name, InfosType type, string desc)
        : base(name, type, desc, Template.Komura)
    {
    }
}

/// <summary>
/// Inherits the base keys as statics and overrides the reference name to FicheServiceBase and the
/// menu type to Main.
/// </summary>
public class FicheServiceBaseStyle : FicheBaseStyle
{
    public static FicheServiceBaseStyle address = new FicheServiceBaseStyle("Fiche_address", InfosType.Image, "(20x20) Icone adresse");
    public static FicheServiceBaseStyle mail = new FicheServiceBaseStyle("Fiche_mail", InfosType.Image, "(20x20) Icone mail");
    public static FicheServiceBaseStyle web = new FicheServiceBaseStyle("Fiche_web", InfosType.Image, "(20x20) Icone web");
    public static FicheServiceBaseStyle phone = new FicheServiceBaseStyle("Fiche_phone", InfosType.Image, "(20x20) Icone phone");

    /// <summary>
    /// A separate key from FicheRandoStyle.FicheBlocColor; FicheRando's info bloc reads the rando
    /// one.
    /// </summary>
    public static FicheServiceBaseStyle FicheBlocColor = new FicheServiceBaseStyle("FicheService_blocColor", InfosType.Color, "Couleur des blocs");

    public static FicheServiceBaseStyle notation_icon = new FicheServiceBaseStyle("FicheServiceBase_notation_icon", InfosType.Image, "(15x15) Image utilisée pour la notation (les étoiles des hôtels par défaut)");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "FicheServiceBase";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public FicheServiceBaseStyle(string name, InfosType type, string desc)
        : base(name, type, desc)
    {
    }
}
//File base for poi
public class FicheServiceBaseData : InfosEnum
{
    public static FicheServiceBaseData DescriptionCard = new FicheServiceBaseData("description", InfosType.String, "Description du parcours");
    public static FicheServiceBaseData Images = new FicheServiceBaseData("images", InfosType.ImageArray, "Urls des images");

    public static FicheServiceBaseData Labels = new FicheServiceBaseData("labels", InfosType.StringArray, "Liste des labels, chaque item de la liste est lié à un style qui permet d'afficher un texte et une icône");

    public static FicheServiceBaseData TypeCard = new FicheServiceBaseData("type", InfosType.String, "Type de service, affiché sous le nom et à gauche de la notation");

    public static FicheServiceBaseData notation = new FicheServiceBaseData("notation", InfosType.Integer, "Notation du service (les étoiles pour un hôtel par exemple)");

    public static FicheServiceBaseData opening = new FicheServiceBaseData("opening", InfosType.String, "Ouverture du service");

    public static FicheServiceBaseData prices = new FicheServiceBaseData("prices", InfosType.String, "Prix du service");

    public static FicheServiceBaseData address = new FicheServiceBaseData("address", InfosType.String, "Adresse du service");

    public static FicheServiceBaseData mails = new FicheServiceBaseData("mails", InfosType.String, "Mails de contact");
    public static FicheServiceBaseData web = new FicheServiceBaseData("web", InfosType.String, "Site web lié au service");
    public static FicheServiceBaseData phone = new FicheServiceBaseData("phone", InfosType.String, "Numéro(s) de téléphone lié au service");

    public static FicheServiceBaseData languages = new FicheServiceBaseData("languages", InfosType.StringArray, "Langues parlées");

    public static FicheServiceBaseData payment = new FicheServiceBaseData("payment", InfosType.StringArray, "Moyens de paiement");

    public static FicheServiceBaseData equipment = new FicheServiceBaseData("equipment", InfosType.StringArray, "Equipements");

    public static FicheServiceBaseData service = new FicheServiceBaseData("service", InfosType.StringArray, "Services");

    public static FicheServiceBaseData other_infos = new FicheServiceBaseData("other_infos", InfosType.String, "Autres infos, bloc fourre-tout");

    public static FicheServiceBaseData qrcode = new FicheServiceBaseData("qrcode", InfosType.String, "Chaine de caractères qui sera mise dans un QRcode");

    /// <summary>
    /// Medias is a node array, and the three keys after it pass it as their parent to describe
    /// fields inside each media entry. FicheRando walks this array to fill its image viewer.
    /// </summary>
    public static FicheServiceBaseData Medias = new FicheServiceBaseData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment");
    public static FicheServiceBaseData Medias_URL = new FicheServiceBaseData("url", InfosType.String, "url du media, doit se terminé par l'extension du fichier", Medias);
    public static FicheServiceBaseData Medias_Type = new FicheServiceBaseData("type", InfosType.String, "type de media, pas utilisé côté application pour le moment", Medias);
    public static FicheServiceBaseData Medias_Credits = new FicheServiceBaseData("credits", InfosType.String, "Credits liés au média. Pas encore affichés dans l'application.", Medias);
    /// <summary>
    /// Data rather than Style: these keys name content fields, not style values.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "FicheServiceBase";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// The parent defaults to null for top-level keys and is set only for nested ones such as the
    /// media fields.
    /// </summary>
    public FicheServiceBaseData(string name, InfosType type, string desc, InfosEnum pParent = null)
        : base(name, type, desc, Template.Komura, pParent)
    {
    }
}

/// <summary>
/// Clés de style de la fiche randonnée (FicheRando). FicheCircuitStyle en dérive.
/// </summary>
public class FicheRandoStyle : InfosEnum
{
    /// <summary>
    /// These keys are readonly, unlike the other classes' static fields, so they cannot be
    /// reassigned at runtime.
    /// </summary>
    public static readonly FicheRandoStyle FicheBlocColor = new FicheRandoStyle("FicheRando_blocColor", InfosType.Color, "Couleur de fond du bloc d'infos (distance, durée, dénivelé)");
    /// <summary>
    /// SetDifficulty passes the on and off sprites together with the value and maximum.
    /// </summary>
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

    /// <summary>
    /// Forwards to InfosEnum with the same fixed template value that FicheBaseStyle uses.
    /// </summary>
    public FicheRandoStyle(string pName, InfosType pType, string pDesc)
        : base(pName, pType, pDesc, Template.Komura)
    {
    }
}
