/*
 * Holds one level and moves it to and from SimpleJSON. FromJson fills the fields and works out
 * isExist, ToJson builds the same shape back, and ToString prints that JSON.
 */
using System.Linq;
using SimpleJSON;

/// <summary>
/// One level: {"size":3,"queue":"CATDOG---","words":["CAT","DOG"],"trace":"..."}. queue holds
/// size*size letters row-major (row 0 is the bottom row), '-' is an empty cell; trace is optional.
/// </summary>
[System.Serializable]
public class LevelInfo
{
	public int mapSize;
	public string queue = string.Empty;
	public string[] words = new string[0];
	public string trace = string.Empty;
	public bool isExist;

	public LevelInfo() { }

	public LevelInfo(JSONNode json, int level)
	{
		FromJson(json);
	}

	public void FromJson(JSONNode json)
	{
		// A null node becomes an empty one, so every read below gives an empty value: mapSize 0,
		// and so isExist false.
		if (json == null) json = new JSONNode();
		mapSize = json["size"].AsInt;
		queue = json["queue"].Value;
		JSONArray list = json["words"].AsArray;
		// A missing words array gives an empty array, never null.
		words = list == null ? new string[0] : list.Children.Select(w => w.Value).ToArray();
		trace = json["trace"].Value;
		// True only when queue fills the square exactly, e.g. size 3 needs 9 characters; a size of
		// 0 is always false.
		isExist = mapSize > 0 && queue.Length == mapSize * mapSize;
	}

	public JSONNode ToJson()
	{
		JSONObject json = new JSONObject();
		json["size"] = mapSize;
		json["queue"] = queue ?? string.Empty;
		JSONArray list = new JSONArray();
		foreach (string w in words ?? new string[0]) list.Add(w);
		json["words"] = list;
		// An empty trace is left out, so reading the output back gives an empty trace again.
		if (!string.IsNullOrEmpty(trace)) json["trace"] = trace;
		return json;
	}

	public override string ToString()
	{
		return ToJson().ToString();
	}
}
