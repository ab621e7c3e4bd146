/*
 * Declares two sets of named configuration entries for the VtkFicheRando screen: style entries
 * (colours and images) and data entries (strings, numbers, URLs and nested nodes). Each entry is a
 * static instance built through the InfosEnum base constructor with a key, a value type, a French
 * description and Template.Valvovo. The three overrides in each class give the enumeration type
 * (Style or Data), the shared reference class name and the Main menu. Data entries may name a
 * parent entry, which nests them under a Node or NodeArray entry, while style entries are
 * top-level.
 */
using System;
using UnityEngine;

/// <summary>
/// Every style key carries the VtkFicheRando_ prefix, and the constructor passes a null parent, so
/// none of these entries is nested.
/// </summary>
public class VtkFicheRandoStyle : InfosEnum
{
	public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "VtkFicheRando"; }
    public override MenuType GetMenuType() { return MenuType.Main; }
    //< Override functions to assign the item to the right collection and add it to the enumeration 
    public VtkFicheRandoStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo, null) {} //< Empty contructor


	//< Declaration here 
	public static VtkFicheRandoStyle mainColor = new VtkFicheRandoStyle("VtkFicheRando_mainColor", InfosType.Color, "Couleur principal (separation, scrollbar, .. )");
	public static VtkFicheRandoStyle secondaryColor = new VtkFicheRandoStyle("VtkFicheRando_secondaryColor", InfosType.Color, "Couleur secondaire (icones, .. )");
	/// <summary>
	/// The size in brackets at the start of an image description is the expected pixel size of the
	/// asset, for example 25x25 for the city icon.
	/// </summary>
	public static VtkFicheRandoStyle cityIcon  = new VtkFicheRandoStyle("VtkFicheRando_cityIcon", InfosType.Image, "(25x25) Icone de l'adresse dans l'onglet 'Comment s'y rendre'");
	public static VtkFicheRandoStyle Duration  = new VtkFicheRandoStyle("VtkFicheRando_durationIcon", InfosType.Image, "(50x50) Image utilisée pour la durée");
	public static VtkFicheRandoStyle Distance  = new VtkFicheRandoStyle("VtkFicheRando_distanceIcon", InfosType.Image, "(50x50) Image utilisée pour la distance");
	public static VtkFicheRandoStyle Denivelation  = new VtkFicheRandoStyle("VtkFicheRando_denivelationIcon", InfosType.Image, "(50x50) Image utilisée pour le dénivelé");
	/// <summary>
	/// Notation and Notation_off form a pair: per its description, the off image shows the unlit
	/// steps up to the maximum rating.
	/// </summary>
	public static VtkFicheRandoStyle Notation  = new VtkFicheRandoStyle("VtkFicheRando_notation_icon", InfosType.Image, "(30x58) Image utilisée pour la notation");
	public static VtkFicheRandoStyle Notation_off  = new VtkFicheRandoStyle("VtkFicheRando_notation_icon_off", InfosType.Image, "(30x58) Image utilisée pour la notation (version 'éteinte' permettant de visualiser la notation maximale)");

	public static VtkFicheRandoStyle dlAndGotoBg = new VtkFicheRandoStyle("VtkFicheRando_dlAndGotoBg",InfosType.Image, "(34x140) Image de fond");
	public static VtkFicheRandoStyle dlIcon = new VtkFicheRandoStyle("VtkFicheRando_downloadIcon",InfosType.Image, "(50x50) Icon pour le bouton de download");
	public static VtkFicheRandoStyle gotoIcon = new VtkFicheRandoStyle("VtkFicheRando_gotoIcon",InfosType.Image, "(50x50) Icon pour le bouton 'Y aller'");
	/// <summary>
	/// Per its description, the image centre sits on the curve, so with a 40x40 image the curve
	/// lies 20 pixels from each edge.
	/// </summary>
	public static VtkFicheRandoStyle simu_graphPointer = new VtkFicheRandoStyle("VtkFicheRando_simu_graphPointer",InfosType.Image, "(40x40) Icone pour le pointer du graphe, le centre de l'image est positionnée au niveua de la courbe");
	
}

/// <summary>
/// Data keys, unlike style keys, are plain field names such as description or city with no class
/// prefix. The C# field Distance exists in both classes without clashing because each class is its
/// own scope and the key strings differ.
/// </summary>
public class VtkFicheRandoData : InfosEnum
{
	public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "VtkFicheRando"; }
    public override MenuType GetMenuType() { return MenuType.Main; }
    //< Override functions to assign the item to the right collection and add it to the enumeration 
    public VtkFicheRandoData(string name, InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, Template.Valvovo, pParent) {} //< Empty contructor

	//< Declaration here 
	public static VtkFicheRandoData DescriptionCard  = new VtkFicheRandoData("description", InfosType.String, "Description du parcours");
	public static VtkFicheRandoData city = new VtkFicheRandoData("city", InfosType.String, "Ville de la rando");
	public static VtkFicheRandoData postal = new VtkFicheRandoData("postal", InfosType.String, "Code postale de la ville de la rando");
	/// <summary>
	/// address holds either a full address or only number and street, depending on whether city and
	/// postal are filled.
	/// </summary>
	public static VtkFicheRandoData address = new VtkFicheRandoData("address", InfosType.String, "Adresse de la rando, complète si les champs 'city' et 'postal' sont remplis, numéro et rue sinon");
	
	public static VtkFicheRandoData Images = new VtkFicheRandoData("images", InfosType.ImageArray, "Urls des images");
	/// <summary>
	/// Medias must stay declared above its three children: static fields initialise in textual
	/// order, so a child declared earlier would receive a null parent.
	/// </summary>
	public static VtkFicheRandoData Medias = new VtkFicheRandoData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment");
	/// <summary>
	/// Per its description, the url value must end with the file extension.
	/// </summary>
	public static VtkFicheRandoData Medias_URL = new VtkFicheRandoData("url", InfosType.String, "url du media, doit se terminé par l'extension du fichier", Medias);
	public static VtkFicheRandoData Medias_Type = new VtkFicheRandoData("type", InfosType.String, "type de media, pas utilisé côté application pour le moment", Medias);
	public static VtkFicheRandoData Medias_Credits = new VtkFicheRandoData("credits", InfosType.String, "Credits liés au média. Pas encore affichés dans l'application.", Medias);
	
	/// <summary>
	/// Distance is a float in kilometres and Elevation an integer in metres, so 12.5 km with 640 m
	/// of climb are stored as 12.5 and 640.
	/// </summary>
	public static VtkFicheRandoData Distance = new VtkFicheRandoData("distance", InfosType.Float, "Distance du parcours, en kilomètres");
	public static VtkFicheRandoData Elevation = new VtkFicheRandoData("denivele", InfosType.Integer, "Dénivelé de la randonnée, en mètres");
	/// <summary>
	/// Duration is kept as ready-to-display text rather than a number, for example 2h30.
	/// </summary>
	public static VtkFicheRandoData DurationStr = new VtkFicheRandoData("durationStr", InfosType.String, "Durée de randonnée au format d'affichage. (ex : 2h30, 1jour, 30min, 6h)");
	public static VtkFicheRandoData TripType = new VtkFicheRandoData("type_trajet", InfosType.String, "type du trajet : Boucle | Aller | Aller-Retour");
	/// <summary>
	/// Difficulty is a Node, and the next three entries pass it as parent, so text, value and
	/// max_value are its children; per the descriptions, value is read against max_value, for
	/// example 3 of 5.
	/// </summary>
	public static VtkFicheRandoData Difficulty = new VtkFicheRandoData("difficulty", InfosType.Node, "Difficulté du parcours");
	public static VtkFicheRandoData DifficultyTitle = new VtkFicheRandoData("text", InfosType.String, "Difficulté du parcours", Difficulty);
	public static VtkFicheRandoData DifficultyValue = new VtkFicheRandoData("value", InfosType.Integer, "Valeur de difficulté", Difficulty);
	public static VtkFicheRandoData DifficultyMaxValue = new VtkFicheRandoData("max_value", InfosType.Integer, "Valeur de difficulté maximale possible", Difficulty);


	/// <summary>
	/// PDF and GPX hold URLs as plain strings; nothing here checks their form.
	/// </summary>
	public static VtkFicheRandoData PDF = new VtkFicheRandoData("pdf", InfosType.String, "Url du pdf lié à la fiche");
	public static VtkFicheRandoData GPX = new VtkFicheRandoData("gpx", InfosType.String, "Url du gpx de la trace");

}
