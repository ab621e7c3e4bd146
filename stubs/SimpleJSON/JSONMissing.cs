// Replacement for the SimpleJSON library (not served by any registry), written from its callers.
using System.Text;

namespace SimpleJSON;

// An absent member or element: == null, Count 0, Value "", AsFloat 0, AsBool false, string null.
// Assigning through it (this[..] = x, Add) creates it, and missing parents above it, in its parent.
internal sealed class JSONMissing : JSONNode
{
    #region Members
    private readonly JSONNode mParent; // container (or missing node) holding the slot; null: nowhere
    private readonly string mName;     // member name, or null for an array slot (appended)
    private JSONNode mReal;            // the node it became
    #endregion

    internal JSONMissing(JSONNode pParent, string pName)
    {
        mParent = pParent;
        mName = pName;
    }

    internal JSONNode Real { get { return mReal; } }

    // Puts pNode in the slot, unless an earlier assignment already did, and returns what is there
    private JSONNode Become(JSONNode pNode)
    {
        if (mReal is not null) return mReal;
        mReal = pNode;
        JSONNode lParent = mParent is JSONMissing lMissing
            ? lMissing.Become(mName is null ? new JSONArray() : new JSONObject())
            : mParent;
        if (lParent is null) return pNode;
        if (mName is null) lParent.Add(pNode);
        else lParent[mName] = pNode;
        return pNode;
    }

    #region Accessors
    public override JSONNode this[string pKey]
    {
        get { return mReal is not null ? mReal[pKey] : new JSONMissing(pKey is null ? null : this, pKey); }
        set { Become(new JSONObject())[pKey] = value; }
    }

    public override JSONNode this[int pIndex]
    {
        get { return mReal is not null ? mReal[pIndex] : new JSONMissing(this, null); }
        set { Become(new JSONArray())[pIndex] = value; }
    }

    public override string Value { get { return mReal is not null ? mReal.Value : ""; } }

    public override string Key { get { return mReal?.Key; } }

    public override int Count { get { return mReal is not null ? mReal.Count : 0; } }

    public override bool AsBool { get { return mReal is not null && mReal.AsBool; } }

    internal override double AsDouble { get { return mReal is not null ? mReal.AsDouble : 0; } }

    internal override bool IsNull { get { return mReal is null || mReal.IsNull; } }
    #endregion

    #region Methods
    public override void Add(JSONNode pItem)
    {
        Become(new JSONArray()).Add(pItem);
    }

    public override JSONNode Clone()
    {
        return mReal is not null ? mReal.Clone() : new JSONMissing(null, null);
    }

    // Nothing ("" is what JSON.Parse reads back as a missing node)
    internal override void Write(StringBuilder pBuilder)
    {
        mReal?.Write(pBuilder);
    }
    #endregion
}
