// Replacement for the SimpleJSON library (not served by any registry), written from its callers.
using System.Globalization;
using System.Text;

namespace SimpleJSON;

// Object, array, string, number, boolean, null, or a missing member (JSONMissing)
public abstract class JSONNode
{
    #region Members
    // Name of the member this node is in, set by the JSONObject that holds it (null elsewhere)
    internal string mKey;
    #endregion

    #region Accessors
    // Leaves give a missing node and refuse assignment; containers and missing nodes override
    public virtual JSONNode this[string pKey]
    {
        get { return new JSONMissing(null, null); }
        set { throw Refused("set member \"" + pKey + "\" of"); }
    }

    public virtual JSONNode this[int pIndex]
    {
        get { return new JSONMissing(null, null); }
        set { throw Refused("set element " + pIndex + " of"); }
    }

    // Text of a string, number ("1.5") or boolean ("true"); "" for the others, never null
    public virtual string Value { get { return ""; } }

    // Name of the object member this node was read from or put in; null if none
    public virtual string Key { get { return mKey; } }

    public virtual int Count { get { return 0; } }

    public int AsInt
    {
        get
        {
            double lValue = AsDouble;
            return lValue >= int.MinValue && lValue <= int.MaxValue ? (int)lValue : 0;
        }
    }

    public float AsFloat { get { return (float)AsDouble; } }

    // true for true, "true" (any case) or a non-zero number
    public virtual bool AsBool { get { return false; } }

    internal virtual double AsDouble { get { return 0; } }

    // JSON null, or a missing member that was not assigned through
    internal virtual bool IsNull { get { return false; } }
    #endregion

    #region Methods
    // Arrays append; a missing node becomes an array in its parent; others throw
    public virtual void Add(JSONNode pItem)
    {
        throw Refused("Add to");
    }

    public abstract JSONNode Clone(); // deep copy

    // Compact JSON text, which JSON.Parse reads back
    public override string ToString()
    {
        StringBuilder lBuilder = new StringBuilder();
        Write(lBuilder);
        return lBuilder.ToString();
    }

    internal abstract void Write(StringBuilder pBuilder);

    private System.InvalidOperationException Refused(string pWhat)
    {
        return new System.InvalidOperationException("SimpleJSON: cannot " + pWhat + " " + GetType().Name + " " + Value);
    }

    // What a container stores for pNode: JSON null for null or an unassigned missing node
    internal static JSONNode Stored(JSONNode pNode)
    {
        JSONNode lNode = Resolve(pNode);
        return lNode is null || lNode is JSONMissing ? new JSONValue(JSONValue.Kind.Null, null) : lNode;
    }

    // A missing node that was assigned through stands for the node it became
    internal static JSONNode Resolve(JSONNode pNode)
    {
        return pNode is JSONMissing lMissing && lMissing.Real is not null ? lMissing.Real : pNode;
    }

    internal static void WriteString(StringBuilder pBuilder, string pText)
    {
        pBuilder.Append('"');
        foreach (char lChar in pText)
        {
            int lEscape = "\"\\\n\r\t\b\f".IndexOf(lChar);
            if (lEscape >= 0) pBuilder.Append('\\').Append("\"\\nrtbf"[lEscape]);
            else if (lChar < ' ') pBuilder.Append("\\u").Append(((int)lChar).ToString("x4"));
            else pBuilder.Append(lChar);
        }
        pBuilder.Append('"');
    }
    #endregion

    #region Operators
    // null: JSON null and missing nodes; string: a leaf with that Value; node: the same node
    public static bool operator ==(JSONNode pLeft, object pRight)
    {
        JSONNode lLeft = Resolve(pLeft);
        object lRight = pRight is JSONNode lNode ? Resolve(lNode) : pRight;
        bool lLeftNull = lLeft is null || lLeft.IsNull;
        bool lRightNull = lRight is null || (lRight is JSONNode lRightNode && lRightNode.IsNull);
        if (lLeftNull || lRightNull) return lLeftNull && lRightNull;
        if (lRight is string lText) return lLeft is JSONValue && lLeft.Value == lText;
        return ReferenceEquals(lLeft, lRight);
    }

    public static bool operator !=(JSONNode pLeft, object pRight)
    {
        return !(pLeft == pRight);
    }

    // Identity (== above adds the null and string cases)
    public override bool Equals(object pOther)
    {
        return ReferenceEquals(this, pOther);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    // null for JSON null and missing nodes
    public static implicit operator string(JSONNode pNode)
    {
        return pNode is null || pNode.IsNull ? null : pNode.Value;
    }

    public static implicit operator float(JSONNode pNode)
    {
        return pNode is null ? 0f : pNode.AsFloat;
    }

    public static implicit operator JSONNode(string pText)
    {
        return new JSONValue(pText is null ? JSONValue.Kind.Null : JSONValue.Kind.String, pText);
    }

    public static implicit operator JSONNode(int pNumber)
    {
        return new JSONValue(JSONValue.Kind.Number, pNumber.ToString(CultureInfo.InvariantCulture));
    }

    public static implicit operator JSONNode(float pNumber)
    {
        return JSONValue.Number(float.IsFinite(pNumber), pNumber.ToString("R", CultureInfo.InvariantCulture));
    }

    public static implicit operator JSONNode(double pNumber)
    {
        return JSONValue.Number(double.IsFinite(pNumber), pNumber.ToString("R", CultureInfo.InvariantCulture));
    }
    #endregion
}
