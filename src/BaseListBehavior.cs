/*
 * Builds menu list items for DataNodes and prepares node lists for display. Items are pooled per
 * template in a static dictionary shared by every instance, and an item whose CurrentData is null
 * counts as free. CreateItem reuses a free item through GetItem or creates a new one, and
 * RemoveItem frees it again under the Trash object. Node lists go through FilterNodes, then
 * SortNodes, then PackNodes, which groups them according to the parent's "pack_mode" JSON.
 * PackNodes also refills keyValuesDesc, which GetValuePack reads afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// A base class for any module behaviour that dynamically adds items and wants common methods 
/// </summary>
public class BaseListBehavior : MonoBehaviour
{

    /// <summary>
    /// Static, so pooled items outlive any single list behaviour. ClearStock drops the references
    /// but this code does not destroy the objects.
    /// </summary>
    protected static Dictionary<string, List<IMenu<InfosEnum, InfosEnum>>> MenuItemStock = new Dictionary<string, List<IMenu<InfosEnum, InfosEnum>>>();
    /// <summary>
    /// Thresholds in minutes whose values are language keys. The duration packing takes the first
    /// entry in enumeration order whose key is at least the node's duration. For example, 200
    /// minutes lands in "DurationPack240", exactly 120 lands in "DurationPack120", and int.MaxValue
    /// catches everything longer.
    /// </summary>
    protected Dictionary<int, string> mDurationSeperators = new Dictionary<int, string>()
    {
        {120, "DurationPack120"},
        {240, "DurationPack240"},
        {1440, "DurationPack1440" },
        {int.MaxValue, "DurationPackMax" }
    };

    /// <summary>
    /// Maps enum group keys to their labels. Only the enum packing fills it, and it keeps the
    /// values from the last such call.
    /// </summary>
    protected Dictionary<string, string> keyValuesDesc;

    /// <summary>
    /// Creates a list item for the application menu
    /// </summary>
    protected virtual IMenu<InfosEnum, InfosEnum> CreateItem(DataNode pNode, Transform parent = null, string overideTemplate = "", Style overrideStyle = null)
    {

        string lTemplate = pNode.Behaviour.MenuItemTemplate;
        if (!string.IsNullOrEmpty(overideTemplate))
        {
            lTemplate = overideTemplate;
        }

        // A pooled item is reused when one is free. Otherwise a new one is created from the
        // template.
        IMenu<InfosEnum, InfosEnum> lItem = GetItem(lTemplate);
        if (lItem == null)
        {
            GameObject lGO;
            lItem = (IMenu<InfosEnum, InfosEnum>)Utils.CreateObjectWithInterface(lTemplate, typeof(IMenu<InfosEnum, InfosEnum>), out lGO);
            
            if (lItem != null)
            {
                if (lGO.GetComponent<Button>() != null)
                {
                    // The listener is attached only when the item is created, so a reused item
                    // keeps it. Because the lambda reads the item's CurrentData at click time, it
                    // follows whichever node the item shows now.
                    lGO.GetComponent<Button>().onClick.AddListener(() => OnItemClick(lItem));
                }
                // The list for lTemplate already exists because GetItem added the key just before.
                MenuItemStock[lTemplate].Add(lItem);
            }
        }

        if (lItem != null)
        {
            // The style override wins over the node's own MenuItemStyle. An item is treated as in
            // use by GetItem only while its CurrentData is non-null.
            lItem.Init(pNode, parent, overrideStyle != null ? overrideStyle : pNode.Behaviour.MenuItemStyle);
            lItem.RectTr.localScale = Vector3.one;
        }
        return lItem;
    }

    /// <summary>
    /// Gets a list item instance from a generic one in the list stock
    /// </summary>
    protected IMenu<InfosEnum, InfosEnum> GetItem(string pName)
    {
        // An unseen template name gets an empty pool, so the lookup below and the Add in
        // CreateItem never miss. The method returns the first free item or null.
        if (!MenuItemStock.ContainsKey(pName))
        {
            MenuItemStock.Add(pName, new List<IMenu<InfosEnum, InfosEnum>>());
        }
        for (int i = 0; i < MenuItemStock[pName].Count; i++)
        {
            if (MenuItemStock[pName][i].CurrentData == null)
            {
                return MenuItemStock[pName][i];
            }
        }
        return null;
    }

    /// <summary>
    /// Removes a list item from the parent and sets it as a child of the "Trash" object.
    /// </summary>
    protected virtual void RemoveItem(IMenu<InfosEnum, InfosEnum> menu)
    {
        // Clearing CurrentData marks the item free for GetItem. Moving it under Trash takes it out
        // of the visible list without destroying it.
        menu.CurrentData = null;
        menu.RectTr.SetParent(BaseApplication.GetInstance().MenuMgr.Trash);
    }

    protected virtual void OnItemClick(IMenu<InfosEnum, InfosEnum> pItem)
    {
        // CurrentData must be non-null here, because its Url is read directly.
        BaseApplication.GetInstance().MenuMgr.NavigateTo(pItem.CurrentData.Url);
    }

    /// <summary>
    /// Clears the list item stock.
    /// </summary>
    public static void ClearStock()
    {
        MenuItemStock.Clear();
    }

    protected List<DataNode> FilterAndSortChildren(DataNode node)
    {
        return FilterAndSort(node.Children, node);
    }

    protected List<DataNode> FilterAndSort(List<DataNode> pNodes, DataNode father)
    {
        // Filters first, then sorts the filtered copy, so the caller's list is not reordered.
        return SortNodes(FilterNodes(pNodes), father);
    }

    protected Dictionary<string, List<DataNode>> FilterSortAndPackChildren(DataNode node)
    {
        return FilterSortAndPack(node.Children, node);
    }

    protected Dictionary<string, List<DataNode>> FilterSortAndPack(List<DataNode> pNodes, DataNode father)
    {
        List<DataNode> lnodes = FilterNodes(pNodes);
        lnodes = SortNodes(lnodes, father);
        return PackNodes(lnodes, father);
    }

    protected string GetValuePack(string key)
    {
        // Returns the empty string for an unknown key or before any enum packing has run.
        if (keyValuesDesc != null && keyValuesDesc.ContainsKey(key))
        {
            return keyValuesDesc[key];
        }
        return "";
    }

    protected Dictionary<string, List<DataNode>> PackNodes(List<DataNode> lNodes, DataNode pFather)
    {
        Dictionary<string, List<DataNode>> packedNodes = new Dictionary<string, List<DataNode>>();
        // "nopack" starts with a copy of every node. If the pack type is missing or unknown, or
        // the enum case stops early, everything stays ungrouped.
        packedNodes.Add("nopack", new List<DataNode>(lNodes));
        JSONNode node = pFather.JSONNode["pack_mode"];
        if (node != null && node["pack_type"] != null)
        {
            switch (node["pack_type"].Value)
            {
                case "enum":
                    {
                        string key = "";
                        if (node["key"] != null)
                        {
                            key = node["key"].Value;
                        }
                        if (string.IsNullOrEmpty(key))
                        { break; }
                        JSONNode lType = node["type_desc"];
                        if (lType == null)
                        {
                            break;
                        }

                        // Each type_desc entry becomes a label and an empty group under its key.
                        // Nodes are matched by comparing their value with the labels, not the
                        // keys. For example, with {"a":"Hotel","b":"other"}, a node with "Hotel"
                        // goes to "a", and one with "Camping" goes to "b".
                        keyValuesDesc = new Dictionary<string, string>();
                        packedNodes["nopack"].Clear();
                        for(int k = 0; k < lType.Count; k++)
                        {
                            keyValuesDesc.Add(lType[k].Key, lType[k].Value);
                            packedNodes.Add(lType[k].Key, new List<DataNode>());
                        }

                        for (int i = 0; i < lNodes.Count; i++)
                        {
                            if (lNodes[i].ContentNode[key] != null)
                            {
                                bool found = false;
                                foreach(var entry in keyValuesDesc)
                                {
                                    if(lNodes[i].ContentNode[key].Value == entry.Value)
                                    {
                                        found = true;
                                        packedNodes[entry.Key].Add(lNodes[i]);
                                        break;
                                    }
                                }

                                if (!found)
                                {
                                    // An unmatched value falls into the group labelled "other". If
                                    // several keys carry that label, the last one enumerated wins.
                                    // Without such a label, the node goes back to "nopack".
                                    if(keyValuesDesc.ContainsValue("other"))
                                    {
                                        string goodKey = "";
                                        foreach(string k in keyValuesDesc.Keys)
                                        {
                                            if(keyValuesDesc[k] == "other")
                                            {
                                                goodKey = k;
                                            }
                                        }
                                        packedNodes[goodKey].Add(lNodes[i]);
                                    }
                                    else
                                    {
                                        packedNodes["nopack"].Add(lNodes[i]);
                                    }
                                }
                            }
                            //all without corresponding enum
                            else
                            {
                                // Nodes lacking the key get the same fallback as unmatched values.
                                if (keyValuesDesc.ContainsValue("other"))
                                {
                                    string goodKey = "";
                                    foreach (string k in keyValuesDesc.Keys)
                                    {
                                        if (keyValuesDesc[k] == "other")
                                        {
                                            goodKey = k;
                                        }
                                    }
                                    packedNodes[goodKey].Add(lNodes[i]);
                                }
                                else
                                {
                                    packedNodes["nopack"].Add(lNodes[i]);
                                }
                            }
                        }
                        break;
                    }
                // Groups are keyed by the raw content value and created the first time that value
                // is seen. For example, values A, B, A give A with the first and third nodes and B
                // with the second.
                case "string":
                    {
                        string key = "";
                        if (node["key"] != null)
                        {
                            key = node["key"].Value;
                        }
                        if (string.IsNullOrEmpty(key))
                        { break; }
                        packedNodes["nopack"].Clear();
                        for (int i = 0; i < lNodes.Count; i++)
                        {
                            if (lNodes[i].ContentNode[key] != null)
                            {
                                // The lookup relies on JSONNode's implicit conversion to string.
                                if(!packedNodes.ContainsKey(lNodes[i].ContentNode[key]))
                                {
                                    packedNodes.Add(lNodes[i].ContentNode[key].Value, new List<DataNode>());
                                }
                                packedNodes[lNodes[i].ContentNode[key].Value].Add(lNodes[i]);
                            }
                            else
                            {
                                packedNodes["nopack"].Add(lNodes[i]);
                            }
                        }
                        break;
                    }
                   
                // Both spellings are handled alike. The key defaults to "duration" when pack_mode
                // gives none, and the group names are the localized texts of the threshold keys.
                case "duration":
                case "duree":
                    {
                        packedNodes["nopack"].Clear();
                        string key = "duration";
                        if (node["key"] != null)
                        {
                            key = node["key"].Value;
                        }
                        for (int i = 0; i < lNodes.Count; i++)
                        {
                            if (lNodes[i].ContentNode[key] != null)
                            {
                                // The node's duration text is converted to minutes, then matched
                                // against the thresholds in order.
                                int minutes = Utils.StrDurationToMinutes(lNodes[i].ContentNode[key]);

                                foreach (var lCouple in mDurationSeperators)
                                {
                                    if (minutes <= lCouple.Key)
                                    {
                                        // mDurationSeperators[lCouple.Key] is simply
                                        // lCouple.Value.
                                        string sep = LanguageManager.GetValue(mDurationSeperators[lCouple.Key]);
                                        if (!packedNodes.ContainsKey(sep))
                                        {
                                            packedNodes.Add(sep, new List<DataNode>());
                                        }
                                        packedNodes[sep].Add(lNodes[i]);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                packedNodes["nopack"].Add(lNodes[i]);
                            }
                        }
                        break;
                    }
                
            }
        }
        return packedNodes;
    }



    /// <summary>
    /// A hook for subclasses. The base returns a new list with the same nodes, so later sorting
    /// never reorders node.Children.
    /// </summary>
    protected virtual List<DataNode> FilterNodes(List<DataNode> children)
    {
        List<DataNode> lNodes = new List<DataNode>();
        lNodes.AddRange(children);
        return lNodes;
    }

    /// <summary>
    /// Sorts by distance first, then by key_order, then by sortBy.key_order. Enumerable.OrderBy is
    /// stable, so each later sort decides the order and ties keep the order from the earlier ones.
    /// </summary>
    protected List<DataNode> SortNodes(List<DataNode> nodes, DataNode father)
    {
        List<DataNode> returnList = OrderWithDistance(nodes);
        if (father.JSONNode["key_order"] != null)
        {
            string lOrderKey = (string)father.JSONNode["key_order"];


            //attempt to convert to int => duration etc
            try
            {
                // The values are tried as durations first. If any conversion throws, they are
                // tried as floats and then as text. ToList forces evaluation inside the try, so a
                // throw here is caught. Nodes lacking the key sort first, with -1 or "".
                returnList = returnList.OrderBy(lnode => (lnode.ContentNode[lOrderKey] != null) ? Utils.StrDurationToMinutes(lnode.ContentNode[lOrderKey]) : -1).ToList();
            }
            //attempt to convert to float => rates etc
            catch (Exception e)
            {
                Debug.Log(e.Message);
                try
                {
                    returnList = returnList.OrderBy(lnode => (lnode.ContentNode[lOrderKey] != null) ? lnode.ContentNode[lOrderKey].AsFloat : -1).ToList();
                }
                // default string condition => alpha order
                catch
                {
                    returnList = returnList.OrderBy(lnode => (lnode.ContentNode[lOrderKey] != null) ? lnode.ContentNode[lOrderKey].Value : "").ToList();
                }
            }
        }

        // Uses the same fallback chain as key_order, reading the key from the nested sortBy
        // object.
        if (father.JSONNode["sortBy"] != null && father.JSONNode["sortBy"]["key_order"] != null)
        {
            string lOrderKey = (string)father.JSONNode["sortBy"]["key_order"];
            Debug.Log("Sort : " + lOrderKey);

            //attempt to convert to int => duration etc
            try
            {
                returnList = returnList.OrderBy(lnode => (lnode.ContentNode[lOrderKey] != null) ? Utils.StrDurationToMinutes(lnode.ContentNode[lOrderKey]) : -1).ToList();
            }
            //attempt to convert to float => rates etc
            catch (Exception e)
            {
                Debug.Log(e.Message);
                try
                {
                    returnList = returnList.OrderBy(lnode => (lnode.ContentNode[lOrderKey] != null) ? lnode.ContentNode[lOrderKey].AsFloat : -1).ToList();
                }
                // default string condition => alpha order
                catch
                {
                    returnList = returnList.OrderBy(lnode => (lnode.ContentNode[lOrderKey] != null) ? lnode.ContentNode[lOrderKey].Value : "").ToList();
                }
            }
        }
        return returnList;
    }

    protected List<DataNode> OrderWithDistance(List<DataNode> pNodes)
    {
        // Runs only when the "OrderingWithDistance" module is active and a YouAreHerePOI module
        // exists. Otherwise the same list instance is returned unchanged.
        if (Config.GetModuleActivation("OrderingWithDistance"))
        {
            if (pNodes != null)
            {
                Vector3 refPoint = Vector3.zero;
                YouAreHerePOI you;
                if (BaseApplication.GetModule<YouAreHerePOI>(out you))
                {
                    refPoint = you.WorldCoordinates;
                    // Orders by squared distance to the user, which keeps the order without a
                    // square root. A track is measured from its first point and a point from its
                    // WorldCoordinates. Nodes without a map object or of another type get
                    // float.MaxValue and sort last.
                    return pNodes.OrderBy(node =>
                    {
                        if (node.MapObject == null)
                        {
                            return float.MaxValue;
                        }
                        else if (node.MapObject is Track)
                        {
                            return ((node.MapObject as Track).Points[0] - refPoint).sqrMagnitude;
                        }
                        else if (node.MapObject is Point)
                        {
                            return ((node.MapObject as Point).WorldCoordinates - refPoint).sqrMagnitude;
                        }
                        return float.MaxValue;
                    }
                    ).ToList();
                }
                else
                {
                    return pNodes;
                }
            }
            else
            {
                return pNodes;
            }
        }
        else
        {
            return pNodes;
        }
    }

}
