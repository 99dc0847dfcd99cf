// Stand-in for MiniJSON: JSON text to and from dictionaries and lists, through System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, whole numbers long, other numbers double.
		public static object Deserialize(string json)
		{
			using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
		}

		public static string Serialize(object obj)
		{
			return JsonSerializer.Serialize(obj);
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
