/*
 * Shows and hides the map objects of data nodes, either one node at a time (optionally with its
 * whole subtree) or in bulk through the POI, zone, track and 3D object modules. Nodes can be
 * registered in named groups. Every show or hide call skips the nodes of all groups other than the
 * id it is given, so grouped nodes change visibility only through calls that pass their own group
 * id. Modules that BaseApplication does not provide are skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Displayer3D
{
    /// <summary>
    /// Group id mapped to its nodes; a node may appear in several groups, or several times in one
    /// group.
    /// </summary>
    Dictionary<string, List<DataNode>> mDataByGroup = new Dictionary<string, List<DataNode>>();

    /// <summary>
    /// Forwards to ShowData or HideData for the single node, with children when reccursive is set.
    /// </summary>
    public void SetDataVisible(DataNode node, bool value, bool reccursive = false)
    {
        if (value)
        {
            ShowData(node, reccursive);
        }
        else
        {
            HideData(node, reccursive);
        }
    }

    #region Show/Hide Data

    public void ShowAll()
    {

        if (BaseApplication.GetModule<POIModule>(out var poiModule))
        {
            poiModule.ShowAll();
        }

        if (BaseApplication.GetModule<ZoneModule>(out var zoneModule))
        {
            zoneModule.ShowAll();
        }

        if (BaseApplication.GetModule<TrackModule>(out var trackModule))
        {
            trackModule.ShowAll();
        }

        if (BaseApplication.GetModule<Object3DModule>(out var objModule))
        {
            objModule.ShowAll();
        }
    }

    public void ShowData(List<DataNode> pNodes, string id = null)
    {
        // Computed once for the whole list instead of once per node.
        var dataToIgnore = GetIgnoreData(id);

        for (int i = 0; i < pNodes.Count; i++)
        {
            if (!dataToIgnore.Contains(pNodes[i]))
            {
                // Each listed node is shown alone, without its children.
                ShowData(pNodes[i], false, false, id);
            }
        }
    }

    //Display a Data and, if enabled, his children
    public void ShowData(DataNode pNode, bool showChildren = false, bool hideOther = false, string id = null)
    {
        // With id null no group key matches, so a node in any group is never shown here.
        if (GetIgnoreData(id).Contains(pNode))
        {
            return;
        }

        if (hideOther)
        {
            // HideAll runs before the node is shown, and again at each child level, since
            // hideOther is passed down.
            HideAll();
        }

        //Geographic Representation
        if (pNode.MapObject != null)
        {
            pNode.MapObject.Show();
        }

        //Display Children
        if (showChildren)
        {
            for (int i = 0; i < pNode.Children.Count; i++)
            {
                // Children listed in the node's IgnoreDisplay3DChildren are skipped together with
                // their subtrees.
                if (!pNode.IgnoreDisplay3DChildren.Contains(pNode.Children[i].Id))
                {
                    ShowData(pNode.Children[i], true, hideOther, id);
                }
            }
        }
    }

    /// <summary>
    /// Lists the nodes with a map object that ShowData(node, showChildren) would reach. It follows
    /// the same ignore list but does not check groups, and nothing is shown.
    /// </summary>
    public List<DataNode> GetShowData(DataNode pNode, bool showChildren = false)
    {
        List<DataNode> ret = new List<DataNode>();
        if (pNode.MapObject != null)
        {
            ret.Add(pNode);
        }
        //Display Children
        if (showChildren)
        {
            for (int i = 0; i < pNode.Children.Count; i++)
            {
                if (!pNode.IgnoreDisplay3DChildren.Contains(pNode.Children[i].Id))
                {
                    ret.AddRange(GetShowData(pNode.Children[i], true));
                }
            }
        }
        return ret;
    }


    /// <summary>
    /// Hides everything each module holds, grouped nodes included, since no group filter is
    /// applied.
    /// </summary>
    public void HideAll()
    {
        if (BaseApplication.GetModule<POIModule>(out var poiModule))
        {
            poiModule.HideAll();
        }

        if (BaseApplication.GetModule<ZoneModule>(out var zoneModule))
        {
            zoneModule.HideAll();
        }

        if (BaseApplication.GetModule<TrackModule>(out var trackModule))
        {
            trackModule.HideAll();
        }

        if (BaseApplication.GetModule<Object3DModule>(out var objModule))
        {
            objModule.HideAll();
        }
    }

    /// <summary>
    /// Unknown ids are ignored; the group's nodes are hidden by every module even if they also
    /// belong to other groups.
    /// </summary>
    public void HideGroup(string id)
    {
        if (!mDataByGroup.ContainsKey(id))
        {
            return;
        }
        var dataToHide = mDataByGroup[id];
        if (BaseApplication.GetModule<POIModule>(out var poiModule))
        {
            poiModule.HideAll(dataToHide);
        }

        if (BaseApplication.GetModule<ZoneModule>(out var zoneModule))
        {
            zoneModule.HideAll(dataToHide);
        }

        if (BaseApplication.GetModule<TrackModule>(out var trackModule))
        {
            trackModule.HideAll(dataToHide);
        }

        if (BaseApplication.GetModule<Object3DModule>(out var objModule))
        {
            objModule.HideAll(dataToHide);
        }
    }


    //Hide the data menu
    public void HideData(List<DataNode> pNodes, string id = null)
    {
        var dataToIgnore = GetIgnoreData(id);
        for (int i = 0; i < pNodes.Count; i++)
        {
            if (!dataToIgnore.Contains(pNodes[i]))
            {
                HideData(pNodes[i], false, id);
            }
        }
    }

    /// <summary>
    /// Unlike ShowData, the recursion here hides every child, including ids in
    /// IgnoreDisplay3DChildren.
    /// </summary>
    public void HideData(DataNode pNode, bool hideChildren = false, string id = null)
    {
        if (GetIgnoreData(id).Contains(pNode))
        {
            return;
        }
        //Geographic Representation
        if (pNode.MapObject != null)
        {
            pNode.MapObject.Hide();
        }

        //Hide Children
        if (hideChildren)
        {
            for (int i = 0; i < pNode.Children.Count; i++)
            {
                HideData(pNode.Children[i], true, id);
            }
        }
    }

    public void HideAllExcept(List<DataNode> toShow, string id = null)
    {
        // Copied so the caller's list is not changed; the other groups' nodes are added so that
        // the modules keep them as they are.
        toShow = new List<DataNode>(toShow);
        toShow.AddRange(GetIgnoreData(id));
        if (BaseApplication.GetModule<POIModule>(out var poiModule))
        {
            poiModule.HideAllExcept(toShow);
        }

        if (BaseApplication.GetModule<ZoneModule>(out var zoneModule))
        {
            zoneModule.HideAllExcept(toShow);
        }

        if (BaseApplication.GetModule<TrackModule>(out var trackModule))
        {
            trackModule.HideAllExcept(toShow);
        }

        if (BaseApplication.GetModule<Object3DModule>(out var objModule))
        {
            objModule.HideAllExcept(toShow);
        }
    }
    /// <summary>
    /// Returns the nodes of every group whose key differs from id; with id null that is all grouped
    /// nodes. A node in several groups appears once per group.
    /// </summary>
    List<DataNode> GetIgnoreData(string id = null)
    {
        var dataToIgnore = new List<DataNode>();
        foreach (var group in mDataByGroup.Keys)
        {
            if (group != id)
            {
                dataToIgnore.AddRange(mDataByGroup[group]);
            }
        }
        return dataToIgnore;
    }

    public void AddGroup(string id, List<DataNode> pNode)
    {
        if (!mDataByGroup.ContainsKey(id))
        {
            mDataByGroup.Add(id, new List<DataNode>());
        }
        // Nodes are appended without checking for duplicates.
        mDataByGroup[id].AddRange(pNode);
    }

    public void RemoveGroup(string id, List<DataNode> pNode)
    {
        if (mDataByGroup.ContainsKey(id))
        {
            for (int i = 0; i < pNode.Count; i++)
            {
                // List.Remove drops one occurrence, so a node added twice needs two removals; the
                // group is deleted once it is empty.
                mDataByGroup[id].Remove(pNode[i]);
            }

            if (mDataByGroup[id].Count == 0)
            {
                mDataByGroup.Remove(id);
            }
        }
    }
    #endregion
}
