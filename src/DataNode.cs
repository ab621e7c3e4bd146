/*
 * Holds one item of the loaded data tree: its id, path, name and snapshot id, the raw JSON it came
 * from, its behaviour, its child nodes, and an optional map object that points back to it. The
 * JSON constructor derives the behaviour and the list of child ids that Displayer3D skips when
 * showing children. The other constructor takes a ready-made behaviour and no JSON.
 */
using System.Collections.Generic;
using SimpleJSON;

public class DataNode
{

    #region Consts
    private const string cTypeKey = "type";
    private const string cIgnoreMenu3DKey = "ignoremenu3D";
    private const string cIgnoreRepresentation3D = "ignorerepresentation3D";
    private const string cBehaviourKey = "behaviour";
    private const string cContentKey = "content";
    private const string cFunctionsKey = "functions";
    private const string cModulesKey = "modules";
    private const string cNameKey = "nom";
    #endregion

    public string Id { get; private set; }
    public string Name { get; private set; }
    public string Url { get; private set; }
    public string SnapId { get; private set; }

    public Behavior Behaviour { get; private set; }
    public JSONNode JSONNode { get; private set; } = null;
    /// <summary>
    /// Returns the content object when present, otherwise the whole JSON.
    /// </summary>
    public JSONNode ContentNode
    {
        get
        {
            if (JSONNode[cContentKey] != null)
            {
                return JSONNode[cContentKey];
            }
            return JSONNode;
        }
    }
    /// <summary>
    /// Prefers modules, then functions, and falls back to the whole JSON.
    /// </summary>
    public JSONNode ModulesNode
    {
        get
        {
            if (JSONNode[cModulesKey] != null)
            {
                return JSONNode[cModulesKey];
            }
            else if (JSONNode[cFunctionsKey] != null)
            {
                return JSONNode[cFunctionsKey];
            }
            return JSONNode;
        }
    }
    public List<DataNode> Children { get; } = new List<DataNode>();
    /// <summary>
    /// Ids of children that Displayer3D leaves out when showing this node's children recursively.
    /// </summary>
    public List<string> IgnoreDisplay3DChildren { get; } = new List<string>();

    /// <summary>
    /// A node counts as a leaf unless its Url ends with a slash.
    /// </summary>
    public bool IsALeaf()
    {
        return !Url.EndsWith("/");
    }

    #region Constructors

    public DataNode(string pId, string pURL, JSONNode pNode, string pName, string snapId)
    {
        Id = pId;
        Url = pURL;
        JSONNode = pNode;
        Name = pName;
        Children = new List<DataNode>();
        SnapId = snapId;

        //behaviour
        if (JSONNode != null && JSONNode[cBehaviourKey] != null)
        {
            Behaviour = new Behavior(JSONNode[cBehaviourKey], this);
        }
        else
        {
            Behaviour = new Behavior(null, this);
        }

        if (pNode != null)
        {
            //Ignore Children
            if (pNode[cIgnoreMenu3DKey] != null)
            {
                for (var i = 0; i < pNode[cIgnoreMenu3DKey].Count; i++)
                {
                    IgnoreDisplay3DChildren.Add(pNode[cIgnoreMenu3DKey][i].Value);
                }
            }

            //Ignore Representation
            if (pNode[cIgnoreRepresentation3D] != null)
            {
                for (var i = 0; i < pNode[cIgnoreRepresentation3D].Count; i++)
                {
                    IgnoreDisplay3DChildren.Add(pNode[cIgnoreRepresentation3D][i].Value);
                }
            }
        }
    }

    public DataNode(string pId, string pURL, string pName, Behavior bhv)
    {
        Id = pId;
        Url = pURL;
        JSONNode = null;
        Name = pName;
        Children = new List<DataNode>();

        // Nodes built without JSON get snapshot id -1, the same value
        // DataManager.LoadFileFromModule uses.
        SnapId = "-1";

        Behaviour = bhv;
    }

    /// <summary>
    /// Leaves every property unset except the Children and IgnoreDisplay3DChildren lists.
    /// </summary>
    protected DataNode()
    { }
    #endregion

    #region Geographic Representation
    private MapObject mMapObj = null;

    public MapObject MapObject
    {
        get
        {
            return mMapObj;
        }
        // Setting a map object also points its Data back to this node; setting null clears the
        // link on this side only.
        set
        {
            mMapObj = value;

            if (mMapObj != null)
            {
                mMapObj.Data = this;
            }
        }
    }
    #endregion

    public void AddChild(DataNode pNode)
    {
        Children.Add(pNode);
    }
}
