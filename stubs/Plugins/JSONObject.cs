// Stands in for the JSONObject library: parses real JSON (via System.Text.Json) into objects, arrays
// and strings; the indexer finds an object's field, list holds its values or an array's items, str a string.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public List<JSONObject> list = new List<JSONObject>();
	public string str;
	readonly List<string> keys = new List<string>();

	public JSONObject(string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json))
			Read(document.RootElement);
	}

	JSONObject(JsonElement element) => Read(element);

	void Read(JsonElement element)
	{
		if (element.ValueKind == JsonValueKind.String)
			str = element.GetString();
		else if (element.ValueKind == JsonValueKind.Array)
			foreach (JsonElement item in element.EnumerateArray())
				list.Add(new JSONObject(item));
		else if (element.ValueKind == JsonValueKind.Object)
			foreach (JsonProperty field in element.EnumerateObject())
			{
				keys.Add(field.Name);
				list.Add(new JSONObject(field.Value));
			}
	}

	public JSONObject this[string key]
	{
		get
		{
			int i = keys.IndexOf(key);
			return i < 0 ? null : list[i];
		}
	}
}
