// Stand-in for the SimpleJSON library: the nodes that Game.Start reads, parsed by System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        protected readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        internal static JSONNode Of(JsonElement e) =>
            e.ValueKind == JsonValueKind.Object ? new JSONObject(e) : e.ValueKind == JsonValueKind.Array ? new JSONArray(e) : new JSONNode(e);

        public JSONNode this[int index] => Of(element[index]);
        /// <summary>
        /// A missing key throws KeyNotFoundException here, unlike SimpleJSON, which returns a lazy
        /// placeholder node instead.
        /// </summary>
        public JSONNode this[string key] => Of(element.GetProperty(key));

        public static explicit operator int(JSONNode node) => node.element.GetInt32();
        public static explicit operator string(JSONNode node) => node.element.GetString();
    }

    public class JSONObject : JSONNode
    {
        internal JSONObject(JsonElement element) : base(element) { }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element) { }
        public int Count => element.GetArrayLength();
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) => JSONNode.Of(JsonDocument.Parse(json).RootElement);
    }
}
