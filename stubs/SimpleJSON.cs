// Stand-in for the SimpleJSON plug-in: JSON.Parse hands on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        // Text that is no JSON gives a node with Count 0.
        public static JSONNode Parse(string aJSON)
        {
            try { return new JSONNode(JToken.Parse(aJSON)); }
            catch (JsonException) { return new JSONNode(null); }
        }
    }

    public class JSONNode
    {
        readonly JToken token;
        internal JSONNode(JToken token) => this.token = token;

        public int Count => (token as JContainer)?.Count ?? 0;
        public JSONNode this[int aIndex] => new JSONNode(token is JArray array && aIndex >= 0 && aIndex < array.Count ? array[aIndex] : null);
        public JSONNode this[string aKey] => new JSONNode((token as JObject)?[aKey]);

        // JSON text, so strings keep their quotes; a missing node gives "".
        public override string ToString() => token?.ToString(Formatting.None) ?? "";
    }
}
