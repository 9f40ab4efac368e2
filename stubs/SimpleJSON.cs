// Stand-in for the SimpleJSON script (SimpleJSON): JSON.Parse and reading a node, handed on to
// System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonNode m_node;

        internal JSONNode(JsonNode node) { m_node = node; }

        /// <summary>The member of that name, or null when there is none.</summary>
        public JSONNode this[string key]
        {
            get
            {
                JsonNode child = m_node is JsonObject o ? o[key] : null;
                return child == null ? null : new JSONNode(child);
            }
        }

        public string Value { get { return m_node is JsonValue ? m_node.ToString() : m_node.ToJsonString(); } }

        public override string ToString() { return m_node.ToJsonString(); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) { return new JSONNode(JsonNode.Parse(json)); }
    }
}
