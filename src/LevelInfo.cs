/*
 * Checks a level's JSON and, only if every check passes, fills the fields from it; ToJson writes
 * the fields back under the same keys. Words are kept twice: words upper-cased for play, and
 * wordsOrig as given, which is what ToJson writes back. The queue is stored and written
 * upper-cased.
 */
using System;
using SimpleJSON;

// A level: its letters row-major on a square map (HOLD_CHAR a hidden cell, NULL_CHAR an empty
// one) and its words in an order that solves it.
public class LevelInfo
{
	public const char HOLD_CHAR = '#';
	public const char NULL_CHAR = ' ';

	public struct NamedMapSize
	{
		public int x, y, product;
	}

	public string queue;
	public int mapSize;
	public string[] words;
	public string[] wordsOrig;
	public NamedMapSize namedMapSize;
	public string trace;
	public CharArrayType arrayType;

	/// <summary>
	/// Gives null when the lookup yields null, so the ?? fallbacks and TryParse failures below
	/// handle a missing field.
	/// </summary>
	static string Str(JSONNode n, string key)
	{
		JSONNode c = n[key];
		return c != null ? c.Value : null;
	}

	public bool FromJson(JSONNode json)
	{
		if (json == null) return false;
		string q = Str(json, "queue");
		JSONNode w = json["words"];
		int size;
		// A level needs a non-empty queue, at least one word, a numeric mapsize of 1 or more, and
		// size * size cells; for example, mapsize 3 needs a 9-character queue.
		if (string.IsNullOrEmpty(q) || w == null || w.Count == 0 || !int.TryParse(Str(json, "mapsize"), out size)
			|| size < 1 || q.Length != size * size)
			return false;
		string[] orig = new string[w.Count];
		string all = string.Empty;
		for (int i = 0; i < orig.Length; i++)
		{
			orig[i] = w[i].Value;
			// An empty word rejects the whole level.
			if (string.IsNullOrEmpty(orig[i])) return false;
			all += orig[i].ToUpperInvariant();
		}
		q = q.ToUpperInvariant();
		// The map's letters must be exactly the words' letters.
		char[] a = q.Replace(HOLD_CHAR.ToString(), "").Replace(NULL_CHAR.ToString(), "").ToCharArray();
		char[] b = all.ToCharArray();
		// Sorting both sides makes the check ignore order: queue "TA#C" and word "cat" both give
		// "ACT".
		Array.Sort(a);
		Array.Sort(b);
		if (new string(a) != new string(b)) return false;

		// Fields are set only after every check, so a false return leaves the object as it was.
		queue = q;
		mapSize = size;
		wordsOrig = orig;
		words = Array.ConvertAll(orig, s => s.ToUpperInvariant());
		trace = Str(json, "trace") ?? string.Empty;
		// A missing value or any value other than "honeycomb" gives Square.
		arrayType = Str(json, "array") == "honeycomb" ? CharArrayType.Honeycomb : CharArrayType.Square;
		string[] xy = (Str(json, "size") ?? string.Empty).Split('-');
		namedMapSize = new NamedMapSize { x = size, y = size };
		// Only a "w-h" value overrides the square default; a part that fails to parse becomes 0,
		// so "a-5" gives x 0, y 5 and product 0.
		if (xy.Length == 2)
		{
			int.TryParse(xy[0], out namedMapSize.x);
			int.TryParse(xy[1], out namedMapSize.y);
		}
		namedMapSize.product = namedMapSize.x * namedMapSize.y;
		return true;
	}

	public JSONNode ToJson()
	{
		JSONNode n = JSON.Parse("{}");
		n["queue"] = queue;
		n["mapsize"] = mapSize;
		// Written as "x-y" even when both values came from the mapsize default.
		n["size"] = namedMapSize.x + "-" + namedMapSize.y;
		n["trace"] = trace;
		n["array"] = arrayType == CharArrayType.Honeycomb ? "honeycomb" : "square";
		JSONNode w = JSON.Parse("[]");
		foreach (string s in wordsOrig) w.Add(s);
		n["words"] = w;
		return n;
	}
}
