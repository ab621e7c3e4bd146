// Replacement for the SimpleJSON library (not served by any registry), written from its callers.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON;

// Members in insertion order.
public class JSONObject : JSONNode
{
    #region Members
    private readonly List<string> mKeys = new List<string>();
    private readonly List<JSONNode> mValues = new List<JSONNode>();
    private readonly Dictionary<string, int> mIndexByKey = new Dictionary<string, int>();
    #endregion

    #region Accessors
    // An absent name gives a missing node; assigning through it adds the member.
    public override JSONNode this[string pKey]
    {
        get
        {
            if (pKey is not null && mIndexByKey.TryGetValue(pKey, out int lIndex)) return Member(lIndex);
            return new JSONMissing(pKey is null ? null : this, pKey);
        }
        set
        {
            JSONNode lNode = Stored(value);
            lNode.mKey = pKey;
            if (mIndexByKey.TryGetValue(pKey, out int lIndex))
            {
                mValues[lIndex] = lNode;
            }
            else
            {
                mIndexByKey.Add(pKey, mKeys.Count);
                mKeys.Add(pKey);
                mValues.Add(lNode);
            }
        }
    }

    // The i-th member (its name in Key).
    public override JSONNode this[int pIndex]
    {
        // In this stub an out-of-range index gives a missing node and the setter throws;
        // SimpleJSON's JSONObject returns null and silently ignores such an assignment.
        get { return pIndex >= 0 && pIndex < mValues.Count ? Member(pIndex) : new JSONMissing(null, null); }
        set
        {
            if (pIndex < 0 || pIndex >= mValues.Count) throw new System.ArgumentOutOfRangeException(nameof(pIndex));
            this[mKeys[pIndex]] = value;
        }
    }

    public override int Count { get { return mValues.Count; } }
    #endregion

    #region Methods
    private JSONNode Member(int pIndex)
    {
        JSONNode lNode = mValues[pIndex];
        lNode.mKey = mKeys[pIndex]; // a node may sit in several containers
        return lNode;
    }

    public override JSONNode Clone()
    {
        JSONObject lClone = new JSONObject();
        for (int i = 0; i < mValues.Count; i++)
        {
            lClone[mKeys[i]] = mValues[i].Clone();
        }
        return lClone;
    }

    internal override void Write(StringBuilder pBuilder)
    {
        pBuilder.Append('{');
        for (int i = 0; i < mValues.Count; i++)
        {
            if (i > 0) pBuilder.Append(',');
            WriteString(pBuilder, mKeys[i]);
            pBuilder.Append(':');
            mValues[i].Write(pBuilder);
        }
        pBuilder.Append('}');
    }
    #endregion
}
