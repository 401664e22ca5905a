using System.Collections.Generic;
using LitJson;

/// <summary>
/// The two JsonData members the callers use that the LitJson package lacks: Nuke() empties a parsed
/// document all the way down (TableContainer, CustomXDTManager), RawObject gives an object's
/// members by name (CustomXDTManager.AssignFieldsFromJson), null when the value is no object.
/// </summary>
public static class JsonDataExtensions
{
	extension(JsonData data)
	{
		public IDictionary<string, JsonData> RawObject
		{
			get
			{
				if (!data.IsObject)
					return null;
				var members = new Dictionary<string, JsonData>();
				foreach (string key in data.Keys)
					members[key] = data[key];
				return members;
			}
		}

		public void Nuke()
		{
			if (data.IsArray)
				for (int i = 0; i < data.Count; i++)
					data[i]?.Nuke();
			else if (data.IsObject)
				foreach (string key in data.Keys)
					data[key]?.Nuke();
			data.Clear();
		}
	}
}
