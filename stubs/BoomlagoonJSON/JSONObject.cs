// Stand-in for Boomlagoon JSON (JSONObject, JSONArray, JSONValue; its namespace is LannoLin.JSON in this copy): only the members the game calls.
using System.Collections.Generic;

namespace LannoLin.JSON
{
    public class JSONValue
    {
        readonly object value;
        internal JSONValue(object value) { this.value = value; }
        public override string ToString() => MiniJsonCodec.Serialize(value);
    }

    public class JSONObject
    {
        readonly Dictionary<string, object> values;
        JSONObject(Dictionary<string, object> values) { this.values = values; }

        public static JSONObject Parse(string jsonString) => MiniJsonCodec.Deserialize(jsonString) is Dictionary<string, object> d ? new JSONObject(d) : null;
        public JSONValue GetValue(string key) => values.TryGetValue(key, out object v) ? new JSONValue(v) : null;
        public bool GetBoolean_Result(string key) => values.TryGetValue(key, out object v) && v is bool b && b;
    }

    public class JSONArray
    {
        readonly List<object> values;
        JSONArray(List<object> values) { this.values = values; }

        public static JSONArray Parse(string jsonString) => MiniJsonCodec.Deserialize(jsonString) is List<object> l ? new JSONArray(l) : null;
        public JSONValue this[int index] => new JSONValue(values[index]);
    }
}
