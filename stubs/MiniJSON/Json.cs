// Stands in for Facebook.MiniJSON.Json, the MiniJSON copy shipped inside the Facebook SDK.
// Deserialize hands the text to System.Text.Json and gives back MiniJSON's shapes:
// Dictionary<string, object> for objects, List<object> for arrays, long for whole numbers,
// double for other numbers, string, bool and null. Null or invalid text gives null.

using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}

			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return ToMiniJsonValue(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToMiniJsonValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
				{
					Dictionary<string, object> table = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						// A repeated key keeps the last value, as MiniJSON does.
						table[property.Name] = ToMiniJsonValue(property.Value);
					}
					return table;
				}

				case JsonValueKind.Array:
				{
					List<object> array = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						array.Add(ToMiniJsonValue(item));
					}
					return array;
				}

				case JsonValueKind.String:
					return element.GetString();

				case JsonValueKind.Number:
				{
					string raw = element.GetRawText();
					long whole;
					if (raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
					{
						return whole;
					}
					return double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
				}

				case JsonValueKind.True:
					return true;

				case JsonValueKind.False:
					return false;

				default:
					return null;
			}
		}
	}
}
