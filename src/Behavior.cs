using SimpleJSON;

/// <summary>
/// Comportement d'une donnée (noeud "behaviour") : templates et styles de ses menus, représentation sur la carte, modules.
/// Clés : main, menu_item, breadcrumb, style (style du menu, des items et de la représentation), world, functions, modules.
/// </summary>
public class Behavior
{
    #region Consts
    private const string cMainKey = "main";
    private const string cMenuItemKey = "menu_item";
    private const string cBreadcrumbKey = "breadcrumb";
    private const string cStyleKey = "style";
    private const string cWorldKey = "world";
    private const string cFunctionsKey = "functions";
    private const string cModulesKey = "modules";
    #endregion

    #region Members
    /// <summary>
    /// One empty style is shared by every Behavior, so it must not be modified.
    /// </summary>
    private static readonly Style mEmptyStyle = new Style();
    private readonly string mStyleName;
    #endregion

    #region Properties
    public string MenuItemTemplate { get; }
    /// <summary>Template de l'élément du fil d'Ariane</summary>
    public string BreadcrumbTemplate { get; }
    /// <summary>Style "style", lu à chaque accès (les styles des modules arrivent après), vide s'il n'existe pas</summary>
    public Style MenuItemStyle
    {
        get { return Style.GetStyle(mStyleName) ?? mEmptyStyle; }
    }
    public string MainTemplate { get; }
    /// <summary>
    /// MainStyle and WorldStyle are the same "style" entry as MenuItemStyle.
    /// </summary>
    public Style MainStyle
    {
        get { return MenuItemStyle; }
    }
    /// <summary>Noeud "world" ({"geometry": ...}), null si absent</summary>
    public JSONNode WorldNode { get; }
    public Style WorldStyle
    {
        get { return MenuItemStyle; }
    }
    public JSONNode FunctionsNode { get; }
    public JSONNode ModulesNode { get; }
    #endregion

    #region Constructor
    /// <param name="pNode">Noeud "behaviour" de la donnée (peut être null)</param>
    /// <param name="pOwner">Donnée propriétaire</param>
    public Behavior(JSONNode pNode, DataNode pOwner)
    {
        // A null node is treated as an empty object, so every key reads as absent.
        pNode = pNode ?? new JSONObject();
        MainTemplate = pNode[cMainKey].Value;
        MenuItemTemplate = pNode[cMenuItemKey].Value;
        BreadcrumbTemplate = pNode[cBreadcrumbKey].Value;
        mStyleName = pNode[cStyleKey].Value;
        // SimpleJSON returns a placeholder for a missing key that compares equal to null. This
        // stores a real null instead.
        WorldNode = pNode[cWorldKey] != null ? pNode[cWorldKey] : null;
        // With no owner, only the behaviour node or an empty object is used.
        FunctionsNode = GetNode(pNode, pOwner?.JSONNode, cFunctionsKey);
        ModulesNode = GetNode(pNode, pOwner?.JSONNode, cModulesKey);
    }
    #endregion

    #region Private methods
    /// <summary>Noeud pKey du behaviour, sinon celui de la donnée, sinon un objet vide</summary>
    private static JSONNode GetNode(JSONNode pBehaviour, JSONNode pOwnerNode, string pKey)
    {
        // The behaviour's own key wins over the data's. Otherwise a new empty object is returned,
        // not shared, on each call.
        if (pBehaviour[pKey] != null)
        {
            return pBehaviour[pKey];
        }
        // is null tests the real reference, unlike the overloaded == used on the key.
        if (!(pOwnerNode is null) && pOwnerNode[pKey] != null)
        {
            return pOwnerNode[pKey];
        }
        return new JSONObject();
    }
    #endregion
}
