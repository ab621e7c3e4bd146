// Replacement for the SimpleJSON library (not served by any registry), written from its callers.
using System.Globalization;
using System.Text;

namespace SimpleJSON;

// A string, number, boolean or null. Numbers keep their JSON text (invariant culture).
internal sealed class JSONValue : JSONNode
{
    internal enum Kind { String, Number, Bool, Null }

    #region Members
    private readonly Kind mKind;
    private readonly string mText; // string value, number text, "true"/"false", null for null
    #endregion

    internal JSONValue(Kind pKind, string pText)
    {
        mKind = pKind;
        mText = pKind == Kind.Null ? null : pText;
    }

    // Not-a-number and infinities have no JSON form: they become null
    internal static JSONValue Number(bool pIsFinite, string pText)
    {
        return new JSONValue(pIsFinite ? Kind.Number : Kind.Null, pText);
    }

    #region Accessors
    public override string Value { get { return mText ?? ""; } }

    internal override bool IsNull { get { return mKind == Kind.Null; } }

    internal override double AsDouble
    {
        get
        {
            if (mKind == Kind.Bool) return mText == "true" ? 1 : 0;
            return double.TryParse(mText, NumberStyles.Float, CultureInfo.InvariantCulture, out double lValue) ? lValue : 0;
        }
    }

    public override bool AsBool
    {
        get
        {
            if (mKind == Kind.Null) return false;
            return bool.TryParse(mText, out bool lValue) ? lValue : AsDouble != 0;
        }
    }
    #endregion

    #region Methods
    public override JSONNode Clone()
    {
        return new JSONValue(mKind, mText);
    }

    internal override void Write(StringBuilder pBuilder)
    {
        if (mKind == Kind.String) WriteString(pBuilder, mText);
        else pBuilder.Append(mText ?? "null");
    }
    #endregion
}
