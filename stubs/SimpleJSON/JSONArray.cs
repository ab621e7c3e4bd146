// Replacement for the SimpleJSON library (not served by any registry), written from its callers.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON;

public class JSONArray : JSONNode
{
    #region Members
    private readonly List<JSONNode> mItems = new List<JSONNode>();
    #endregion

    #region Accessors
    // Out of range: reading gives a missing node, assigning appends.
    public override JSONNode this[int pIndex]
    {
        get { return pIndex >= 0 && pIndex < mItems.Count ? mItems[pIndex] : new JSONMissing(this, null); }
        set
        {
            if (pIndex >= 0 && pIndex < mItems.Count) mItems[pIndex] = Stored(value);
            else mItems.Add(Stored(value));
        }
    }

    public override int Count { get { return mItems.Count; } }
    #endregion

    #region Methods
    public override void Add(JSONNode pItem)
    {
        mItems.Add(Stored(pItem));
    }

    public override JSONNode Clone()
    {
        JSONArray lClone = new JSONArray();
        for (int i = 0; i < mItems.Count; i++)
        {
            lClone.Add(mItems[i].Clone());
        }
        return lClone;
    }

    internal override void Write(StringBuilder pBuilder)
    {
        pBuilder.Append('[');
        for (int i = 0; i < mItems.Count; i++)
        {
            if (i > 0) pBuilder.Append(',');
            mItems[i].Write(pBuilder);
        }
        pBuilder.Append(']');
    }
    #endregion
}
