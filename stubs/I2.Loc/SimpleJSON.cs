// Stand-in for the I2 Localization plug-in: its bundled SimpleJSON reader, over System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace I2.Loc.SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Wrap(JsonNode.Parse(aJSON));
        }
    }

    /// <summary>
    /// A node of the parsed document. A missing key gives a node whose value is null;
    /// AsArray and AsObject are null for a node of another kind.
    /// </summary>
    public class JSONNode
    {
        internal JSONNode(JsonNode node)
        {
            Node = node;
        }

        internal JsonNode Node { get; }

        public JSONNode this[string aKey]
        {
            get { return Wrap(Node is JsonObject obj && obj.TryGetPropertyValue(aKey, out var value) ? value : null); }
        }

        /// <summary>
        /// The text of a string; the JSON text of a number, a boolean, an array or an object.
        /// </summary>
        public string Value
        {
            get { return Node == null ? null : Node.GetValueKind() == JsonValueKind.String ? Node.GetValue<string>() : Node.ToJsonString(); }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        // An implicit conversion also serves the explicit casts "(string) node".
        public static implicit operator string(JSONNode d)
        {
            return d is null ? null : d.Value;
        }

        internal static JSONNode Wrap(JsonNode node)
        {
            if (node is JsonArray)
            {
                return new JSONArray(node);
            }

            return node is JsonObject ? new JSONClass(node) : new JSONNode(node);
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        internal JSONArray(JsonNode array) : base(array)
        {
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return Node.AsArray().Select(Wrap).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class JSONClass : JSONNode
    {
        internal JSONClass(JsonNode obj) : base(obj)
        {
        }

        public IEnumerable<string> Keys
        {
            get { return Node.AsObject().Select(a => a.Key).ToList(); }
        }
    }
}
