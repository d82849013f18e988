// Stand-in for the RalbeVex SDK's local data: key categories, texts, items and the old app's files.
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace RalbeVex.Public
{
	// Categories of keys. Resource categories are read from Resources and read-only; "appparams" is
	// the server's remote configuration (GAME_SERVER_DIR/appparams.json; absent without it);
	// every other category is a JSON file in the data folder, written when a setter saves.
	public static class AY_Data
	{
		public const string STR_SYS = "sys";
		const string APPPARAMS = "appparams";
		static readonly Dictionary<string, string> s_Resources = new Dictionary<string, string> { { "appcfg", "Data/appcfg" } };
		static readonly Dictionary<string, JSONNode> s_Categories = new Dictionary<string, JSONNode>();

		public static void AddResourceCategory(string cat, string resourcePath)
		{
			s_Resources[cat] = resourcePath;
			s_Categories.Remove(cat);
		}

		// Drops every loaded category so the next read loads it again (tests, a restart).
		public static void Reset() { s_Categories.Clear(); }

		static JSONNode Category(string cat)
		{
			JSONNode node;
			if (!s_Categories.TryGetValue(cat, out node))
				s_Categories[cat] = node = Load(cat) ?? new JSONClass();
			return node;
		}

		static JSONNode Load(string cat)
		{
			string path;
			if (s_Resources.TryGetValue(cat, out path))
			{
				var asset = Resources.Load<TextAsset>(path);
				return asset == null ? null : JSON.Parse(asset.text);
			}
			if (cat == APPPARAMS)
				return AY_Api.ReadServerFile("appparams.json", false);
			return ReadJsonFile(FilePath(cat));
		}

		internal static JSONNode ReadJsonFile(string path)
		{
			try { return File.Exists(path) ? JSON.Parse(File.ReadAllText(path)) : null; }
			catch (System.Exception e) { Debug.LogWarning("[data] unreadable " + path + ": " + e.Message); return null; }
		}

		static string FilePath(string cat) { return Path.Combine(Application.persistentDataPath, cat + ".json"); }

		static bool ReadOnly(string cat) { return cat == APPPARAMS || s_Resources.ContainsKey(cat); }

		static void Set(string cat, string key, JSONNode value, bool save)
		{
			if (ReadOnly(cat))
			{
				Debug.LogWarning("[data] " + cat + " is read-only");
				return;
			}
			Category(cat)[key] = value;
			if (save)
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(FilePath(cat), Category(cat).ToString());
			}
		}

		public static bool HasKey(string cat, string key) { return Category(cat)[key] != null; }
		public static JSONNode GetJsonNode(string cat, string key) { return key == null ? Category(cat) : Category(cat)[key]; }

		public static int GetInt(string cat, string key, int defaultValue = 0) { var n = Category(cat)[key]; return n == null ? defaultValue : n.AsInt; }
		public static bool GetBool(string cat, string key, bool defaultValue = false) { var n = Category(cat)[key]; return n == null ? defaultValue : n.AsBool; }
		public static string GetString(string cat, string key, string defaultValue = "") { var n = Category(cat)[key]; return n == null ? defaultValue : n.Value; }

		public static void SetInt(string cat, string key, int value, bool save = false) { Set(cat, key, value, save); }
		public static void SetBool(string cat, string key, bool value, bool save = false) { Set(cat, key, value, save); }
		public static void SetString(string cat, string key, string value, bool save = false) { Set(cat, key, value, save); }
	}

	public static class AY_Localization
	{
		public static string Language = "english";

		static AY_Localization() { InitLanguage(); }

		public static void InitLanguage() { AY_Data.AddResourceCategory(Language, "Data/" + Language); }

		public static string GetText(string key) { return GetViewText("Common", key); }

		public static string GetViewText(string view, string key, string defaultText = "")
		{
			var n = AY_Data.GetJsonNode(Language, view)[key];
			return n == null ? defaultText : n.Value;
		}
	}

	public static class AY_ItemMgr
	{
		const string CAT = "items";
		public static int GetItemCount(string name) { return AY_Data.GetInt(CAT, name); }
		public static void SetItemCount(string name, int count, bool save = false) { AY_Data.SetInt(CAT, name, count, save); }
		// Raised on every add, so the game sees items that the SDK adds itself (redeem codes).
		public static event System.Action<string, int> onItemAdded;
		public static void AddItemCount(string name, int n, bool save = false) { SetItemCount(name, GetItemCount(name) + n, save); if (onItemAdded != null) onItemAdded(name, n); }
	}

	// The old (Corona) app kept JSON in .jsn files in its documents folder and in its cache folder.
	public static class AY_FileForCorona
	{
		public static JSONNode DecodeJsonFromFile(string name) { return AY_Data.ReadJsonFile(Path.Combine(Application.persistentDataPath, name)); }
		public static JSONNode DecodeJsonFromCache(string name) { return AY_Data.ReadJsonFile(Path.Combine(Application.temporaryCachePath, name)); }
	}
}
