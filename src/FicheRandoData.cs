/// <summary>
/// Clés de données (noeud content) de la fiche randonnée (FicheRando). FicheCircuitData en dérive.
/// </summary>
public class FicheRandoData : InfosEnum
{
    /// <summary>
    /// Keys without a parent are read at the top of the content node; keys with Markup or
    /// Difficulty as parent name a child inside that node.
    /// </summary>
    public static readonly FicheRandoData DescriptionTrack = new FicheRandoData("description", InfosType.String, "Description du parcours");
    public static readonly FicheRandoData Departure = new FicheRandoData("departure", InfosType.String, "Point de départ du parcours");
    public static readonly FicheRandoData City = new FicheRandoData("city", InfosType.String, "Commune du parcours");
    public static readonly FicheRandoData Topo = new FicheRandoData("topo", InfosType.String, "Topo-guide / office de tourisme de référence");

    public static readonly FicheRandoData Markup = new FicheRandoData("markup", InfosType.Node, "Balisage du parcours");
    /// <summary>
    /// With Markup as parent this reads the "title" key inside "markup".
    /// </summary>
    public static readonly FicheRandoData MarkupTitle = new FicheRandoData("title", InfosType.String, "Texte du balisage", Markup);
    /// <summary>
    /// The value names a MarkupStyle rather than holding a colour.
    /// </summary>
    public static readonly FicheRandoData MarkupColor = new FicheRandoData("color", InfosType.String, "Nom du style (MarkupStyle) donnant la couleur et l'image du balisage", Markup);
    public static readonly FicheRandoData MarkupPrecision = new FicheRandoData("markup_precision", InfosType.String, "Précisions sur le balisage");

    public static readonly FicheRandoData Difficulty = new FicheRandoData("difficulty", InfosType.Node, "Difficulté du parcours");
    public static readonly FicheRandoData DifficultyTitle = new FicheRandoData("text", InfosType.String, "Difficulté du parcours", Difficulty);
    public static readonly FicheRandoData DifficultyValue = new FicheRandoData("value", InfosType.Integer, "Valeur de difficulté", Difficulty);
    /// <summary>
    /// Read as an integer inside "difficulty" next to "value"; the default of 4 is not applied in
    /// this class.
    /// </summary>
    public static readonly FicheRandoData DifficultyMaxValue = new FicheRandoData("max_value", InfosType.Integer, "Valeur de difficulté maximale possible (4 par défaut)", Difficulty);

    public static readonly FicheRandoData TripType = new FicheRandoData("type_trajet", InfosType.String, "type du trajet : Boucle | Aller | Aller-retour");
    public static readonly FicheRandoData Labels = new FicheRandoData("labels", InfosType.StringArray, "Liste des labels, chaque item est le nom d'un style (LabelStyle) qui donne un texte et une icône");
    /// <summary>
    /// Kilometres as a float, while the elevation key holds whole metres.
    /// </summary>
    public static readonly FicheRandoData Distance = new FicheRandoData("distance", InfosType.Float, "Distance du parcours, en kilomètres");
    /// <summary>
    /// A ready-made display string, shown as is rather than computed from numbers.
    /// </summary>
    public static readonly FicheRandoData DurationStr = new FicheRandoData("durationStr", InfosType.String, "Durée du parcours au format d'affichage. (ex : 2h30, 1jour, 30min, 6h)");
    public static readonly FicheRandoData Elevation = new FicheRandoData("denivele", InfosType.Integer, "Dénivelé du parcours, en mètres");
    public static readonly FicheRandoData BikeType = new FicheRandoData("bike_type", InfosType.String, "Type de vélo : VTT | Cyclo");

    /// <summary>
    /// Every key of this class belongs to the data collection, the "FicheRando" class and the main
    /// menu type.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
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
    /// The template is fixed to Komura for every key of this class; only the parent can be chosen.
    /// </summary>
    public FicheRandoData(string pName, InfosType pType, string pDesc, InfosEnum pParent = null)
        : base(pName, pType, pDesc, Template.Komura, pParent)
    {
    }
}
