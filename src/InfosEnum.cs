/// <summary>
/// Base des descripteurs de style, de données et de configuration ("enum" sous forme de classes à instances statiques).
/// Chaque instance décrit une clé (Value) lue dans un noeud JSON ou dans une feuille de style.
/// </summary>
public abstract class InfosEnum
{
    #region Enumerations
    /// <summary>Collection à laquelle appartient la clé</summary>
    public enum EnumerationType
    {
        Style,
        Data,
        Config
    }

    /// <summary>Type de menu auquel se rapporte la clé</summary>
    public enum MenuType
    {
        TemplateRoot,
        Main,
        Other,
        Breadcrumb,
        Popup,
        MenuItem,
        MapObject
    }

    /// <summary>Type de la valeur associée à la clé</summary>
    public enum InfosType
    {
        String,
        Integer,
        Float,
        Boolean,
        Color,
        Image,
        Video,
        Vector2,
        Vector3,
        Vector4,
        StringArray,
        ImageArray,
        Node,
        NodeArray
    }

    /// <summary>Template (application) pour lequel la clé est définie</summary>
    public enum Template
    {
        All,
        Departemental,
        Jalrobex,
        Komura,
        Vertikeasy,
        Valvovo
    }
    #endregion

    #region Members
    private readonly string mValue;
    private readonly InfosType mType;
    private readonly string mDescription;
    private readonly Template mTemplate;
    private readonly InfosEnum mParent;
    #endregion

    #region Properties
    /// <summary>Nom de la clé (clé JSON ou clé de style)</summary>
    public string Value
    {
        get { return mValue; }
    }
    #endregion

    #region Constructor
    /// <param name="pName">Nom de la clé</param>
    /// <param name="pType">Type de la valeur</param>
    /// <param name="pDesc">Description de la clé</param>
    /// <param name="pTemplate">Template concerné</param>
    /// <param name="pParent">Clé parente si la clé est celle d'un noeud enfant</param>
    protected InfosEnum(string pName, InfosType pType, string pDesc, Template pTemplate = Template.All, InfosEnum pParent = null)
    {
        mValue = pName;
        mType = pType;
        mDescription = pDesc;
        mTemplate = pTemplate;
        mParent = pParent;
    }
    #endregion

    #region Abstract methods
    /// <summary>Collection (style, données, configuration) de la clé</summary>
    public abstract EnumerationType GetEnumType();

    /// <summary>Nom de référence de la classe (menu) qui utilise la clé</summary>
    public abstract string GetRefClassName();

    /// <summary>Type de menu qui utilise la clé</summary>
    public abstract MenuType GetMenuType();
    #endregion
}
