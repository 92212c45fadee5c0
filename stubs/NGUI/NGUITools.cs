// Stand-in for NGUI: NGUITools (child creation and destruction, sound volume) and Localization (reads Resources/Localization.csv).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	// Detaches at once, so a loop over childCount sees the child gone.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is Transform) obj = ((Transform)obj).gameObject;
		if (obj is GameObject) ((GameObject)obj).transform.parent = null;
		Object.Destroy(obj);
	}
}

public static class Localization
{
	public static string language = "English";
	static Dictionary<string, string> table;

	// Every language reads the English column; a missing key gives the key itself.
	public static string Get(string key)
	{
		if (table == null) table = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv"));
		string value;
		return key != null && table.TryGetValue(key, out value) ? value : key;
	}

	// CSV with a header row: KEY,English. Quoted values may hold commas, "" and line breaks.
	static Dictionary<string, string> Load(string path)
	{
		var result = new Dictionary<string, string>();
		if (!File.Exists(path)) return result;
		string text = File.ReadAllText(path).Replace("\r\n", "\n");
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false, header = true;
		for (int i = 0; i <= text.Length; i++)
		{
			char c = i < text.Length ? text[i] : '\n';
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
			else if (c != '\n') field.Append(c);
			else
			{
				row.Add(field.ToString());
				field.Clear();
				if (!header && row.Count > 1 && row[0].Length > 0) result[row[0]] = row[1].Replace("\\n", "\n");
				header = false;
				row.Clear();
			}
		}
		return result;
	}
}
