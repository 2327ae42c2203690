// Replacement for the SimpleJSON library (written from its callers, not the library's code): parsing
// goes to System.Text.Json. A missing key reads as a node that equals null, casts to a null string
// and reads 0, "" and false; quoted numbers and "true"/"false" read through AsInt, AsFloat and AsBool.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return JSONNode.From(doc.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        internal readonly JsonElement? element;

        internal JSONNode(JsonElement? element)
        {
            this.element = element;
        }

        internal static JSONNode From(JsonElement? e)
        {
            return null != e && JsonValueKind.Array == e.Value.ValueKind ? new JSONArray(e) : new JSONNode(e);
        }

        private bool IsMissing
        {
            get { return null == element || JsonValueKind.Null == element.Value.ValueKind; }
        }

        /// <summary>
        /// The indexers here only read. The library's nodes can also be set through them.
        /// </summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement v;
                return null != element && JsonValueKind.Object == element.Value.ValueKind && element.Value.TryGetProperty(aKey, out v) ? From(v) : new JSONNode(null);
            }
        }

        public JSONNode this[int aIndex]
        {
            get { return 0 <= aIndex && aIndex < Count ? From(element.Value[aIndex]) : new JSONNode(null); }
        }

        public int Count
        {
            get { return null != element && JsonValueKind.Array == element.Value.ValueKind ? element.Value.GetArrayLength() : 0; }
        }

        public string Value
        {
            get
            {
                if (IsMissing)
                {
                    return "";
                }
                return JsonValueKind.String == element.Value.ValueKind ? element.Value.GetString() : element.Value.GetRawText();
            }
        }

        public int AsInt
        {
            get
            {
                int i;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int)AsFloat;
            }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) && b;
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray ?? new JSONArray(null); }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, null) || a.IsMissing;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return null == element ? "null" : element.Value.GetRawText();
        }
    }

    /// <summary>
    /// This has no members of its own here. The library's array node can also add and enumerate
    /// children.
    /// </summary>
    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement? element) : base(element)
        {
        }
    }
}
