// Stand-in of the SimpleJSON library (not served by NuGet), written from its callers here on System.Text.Json:
// nodes read by key and by index; a missing one gives a node whose string is null, whose array is empty and whose numbers are 0.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		// Null for empty or invalid text.
		public static JSONNode Parse(string text)
		{
			try
			{
				return string.IsNullOrEmpty(text) ? null : new JSONNode(JsonDocument.Parse(text).RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	public class JSONNode
	{
		readonly JsonElement element;

		internal JSONNode(JsonElement element)
		{
			this.element = element;
		}

		public JSONNode this[string key]
		{
			get
			{
				JsonElement value;
				return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value) ? new JSONNode(value) : new JSONNode(default(JsonElement));
			}
		}

		public JSONNode this[int index]
		{
			get { return index >= 0 && index < Count ? new JSONNode(element[index]) : new JSONNode(default(JsonElement)); }
		}

		public int Count
		{
			get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; }
		}

		/// <summary>
		/// This stub gives this node itself even when it is not an array, where SimpleJSON's
		/// AsArray gives null.
		/// </summary>
		public JSONNode AsArray
		{
			get { return this; }
		}

		public float AsFloat
		{
			get
			{
				float number;
				return float.TryParse(this, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
			}
		}

		public int AsInt
		{
			get { return (int)AsFloat; }
		}

		// A string's value, a number's text; null for a missing node or a JSON null.
		public static implicit operator string(JSONNode node)
		{
			if (node == null)
				return null;
			switch (node.element.ValueKind)
			{
				case JsonValueKind.String:
					return node.element.GetString();
				case JsonValueKind.Number:
				case JsonValueKind.True:
				case JsonValueKind.False:
					return node.element.GetRawText();
				default:
					return null;
			}
		}
	}
}
