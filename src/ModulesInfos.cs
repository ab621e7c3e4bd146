using System;

/// <summary>
/// Declares configuration keys read from a node's modules. Each entry gives the JSON key name, the
/// value type and a description shown in French.
/// </summary>
public class ModulesInfos : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Config;
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public override string GetRefClassName()
    {
        return nameof(ModulesInfos);
    }

    /// <summary>
    /// Every entry applies to all templates. A parent entry can be given to nest one key under
    /// another.
    /// </summary>
    public ModulesInfos(string name, InfosType type, string desc, ModulesInfos parent = null) : base(name, type, desc, Template.All, parent)
    {
    }

    /// <summary>
    /// The first argument is the JSON key exactly as written, so "always_display" keeps its snake
    /// case while the other keys do not. The boolean keys distinguish true, false and absent, and
    /// activateSnow does nothing when absent.
    /// </summary>
    public static ModulesInfos menusToDisplayOnMap = new ModulesInfos("menusToDisplayOnMap", InfosType.StringArray, "Menus à afficher en plus du menu courants, utilisé pour le template Albatre");
    /// <summary>
    /// Si vrai active la neige sur le terrain, si faux la désactive, si pas présent ne fait rien
    /// </summary>
    public static ModulesInfos activateSnow = new ModulesInfos("activateSnow", InfosType.Boolean, "Si vrai active la neige sur le terrain, si faux la désactive, si pas présent ne fait rien");
    /// <summary>
    /// Si vrai la réprésentation géographique peut être selectionné, sinon non
    /// </summary>
    public static ModulesInfos selectable = new ModulesInfos("selectable", InfosType.Boolean, "Si vrai la réprésentation géographique peut être selectionné, sinon non");
    /// <summary>
    /// Si vrai la réprésentation géographique est toujours visible, indépendamment de la navigation
    /// </summary>
    public static ModulesInfos alwaysDisplay = new ModulesInfos("always_display", InfosType.Boolean, "Si vrai la réprésentation géographique est toujours visible, indépendamment de la navigation");
    /// <summary>
    /// (Komura seulement) Si vrai la réprésentation géographique est toujours visible même si on est pas dans l'onglet selectionné
    /// </summary>
    public static ModulesInfos isSticky = new ModulesInfos("isSticky", InfosType.Boolean, "(Komura seulement) Si vrai la réprésentation géographique est toujours visible même si on est pas dans l'onglet selectionné");
    /// <summary>
    /// (Komura seulement) Si vrai affiche le QRCode pour l'application compagnon
    /// </summary>
    public static ModulesInfos qrcode = new ModulesInfos("qrcode", InfosType.Boolean, "(Komura seulement) Si vrai affiche le QRCode pour l'application compagnon");
    /// <summary>
    /// (Komura seulement) Si faux désactive le profil d'élévation
    /// </summary>
    public static ModulesInfos simulation = new ModulesInfos("simulation", InfosType.Boolean, "(Komura seulement) Si faux désactive le profil d'élévation");
}
