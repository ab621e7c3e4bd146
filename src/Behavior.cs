using System;
using SimpleJSON;

/// <summary>
/// Comportement d'une donnée (noeud "behaviour") : templates et styles de ses menus, représentation sur la carte, modules.
/// </summary>
public class Behavior
{
    public string MenuItemTemplate { get; }
    public Style MenuItemStyle { get; }
    public string MainTemplate { get; }
    public Style MainStyle { get; }
    public JSONNode WorldNode { get; }
    public Style WorldStyle { get; }
    public JSONNode FunctionsNode { get; }
    public JSONNode ModulesNode { get; }

    /// <param name="pNode">Noeud "behaviour" de la donnée (peut être null)</param>
    /// <param name="pOwner">Donnée propriétaire</param>
    public Behavior(JSONNode pNode, DataNode pOwner)
    {
        throw new NotImplementedException();
    }
}
