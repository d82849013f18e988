// Stand-in for the RalbeVex SDK's services: the maker's server (JSON files in GAME_SERVER_DIR), Facebook, Twitter, billing, notifications.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AYUI.UIFrame;
using SimpleJSON;
using UnityEngine;

namespace RalbeVex.Public
{
	public class FBFriend
	{
		public string fbId, name;
		public int level;
	}

	public static class AY_Api
	{
		// The network is reachable (the host's `net on|off`).
		internal static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		// A server file: null when the server can't be reached or read (a service error), a missing
		// node (== null) when the folder has no such file.
		internal static JSONNode ReadServerFile(string file, bool needsNetwork = true)
		{
			string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DIR");
			if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir) || (needsNetwork && !Online))
				return null;
			string path = Path.Combine(dir, file);
			return File.Exists(path) ? AY_Data.ReadJsonFile(path) : new JSONNode();
		}

		// Answers a moment later, as a server would.
		internal static void Answer(Action action) { AY_Later.After(0.5f, action); }

		internal static void Reply(Action<bool> cb, string log)
		{
			Debug.Log(log);
			bool ok = Online;
			Answer(() => { if (cb != null) cb(ok); });
		}

		// friends.json's friends; those marked "invitable" also go to the given dictionary.
		internal static List<FBFriend> ReadFriends(Dictionary<string, FBFriend> invitable = null)
		{
			var list = new List<FBFriend>();
			var json = ReadServerFile("friends.json");
			if (!(json is null))
				foreach (JSONNode f in json.Childs)
				{
					var friend = new FBFriend { fbId = f["id"].Value, name = f["name"].Value, level = f["level"].AsInt };
					list.Add(friend);
					if (invitable != null && f["invitable"].AsBool) invitable[friend.fbId] = friend;
				}
			return list;
		}

		// The friends in the server folder with their levels, and me with the given level, highest first.
		public static void GetNewLeaderBoards(string name, Action<List<FBFriend>> cb, bool friendsOnly, int level)
		{
			var me = AY_Facebook.me;
			var list = ReadFriends();
			list.Add(new FBFriend { fbId = me.fbId, name = me.name, level = level });
			var ranked = list.OrderByDescending(f => f.level).ToList();
			Answer(() => cb(ranked));
		}
	}

	// Shared puzzles: puzzles.json holds {"CODE": {level}}. 0 found, 1 no such puzzle, 2 service error.
	public static class AY_Puzzle
	{
		public static void FetchPuzzle(string code, Action<int, JSONNode> cb)
		{
			var all = AY_Api.ReadServerFile("puzzles.json");
			JSONNode level = all is null ? null : all[code];
			int result = all is null ? 2 : level == null ? 1 : 0;
			AY_Api.Answer(() => cb(result, result == 0 ? level : null));
		}
	}

	// Redeem codes: redeem.json holds {"CODE": [action, ...]}; each action goes to the app's
	// DealRedeemAction. 0 redeemed, 1 unknown code, 2 service error.
	public static class AY_Redeem
	{
		public static void FetchRedeem(string code, Action<int> cb)
		{
			var all = AY_Api.ReadServerFile("redeem.json");
			AY_Api.Answer(() =>
			{
				int result = 2;
				if (!(all is null) && all[code] == null)
				{
					result = 1;
					AY_ViewManager.ShowMessage("Redeem", AY_Localization.GetViewText("RedeemDialog", "RedeemUnknown", "This code is not valid."));
				}
				else if (!(all is null))
				{
					result = 0;
					foreach (JSONNode action in all[code].Childs)
						AY_BaseGameApp.main.RedeemAction(action);
				}
				if (cb != null) cb(result);
			});
		}
	}

	// Sign-in works only while the network is reachable; me from me.json, friends from friends.json
	// (those with "invitable": true can be invited).
	public static class AY_Facebook
	{
		public static FBFriend me = new FBFriend { fbId = "me", name = "Me" };
		public static Dictionary<string, FBFriend> fbInvitableFriends = new Dictionary<string, FBFriend>();

		public static bool IsLoggedIn { get { return AY_Data.GetBool(AY_Data.STR_SYS, "fb_login"); } }

		public static void Init(Action cb)
		{
			if (IsLoggedIn) LoadFriends();
			if (cb != null) cb();
		}

		static void LoadFriends()
		{
			var json = AY_Api.ReadServerFile("me.json");
			me = json == null ? new FBFriend { fbId = "me", name = "Me" } : new FBFriend { fbId = json["id"].Value, name = json["name"].Value };
			fbInvitableFriends.Clear();
			AY_Api.ReadFriends(fbInvitableFriends);
		}

		public static void Login(Action<bool> cb)
		{
			AY_Api.Reply(ok =>
			{
				if (ok)
				{
					AY_Data.SetBool(AY_Data.STR_SYS, "fb_login", true, true);
					LoadFriends();
				}
				if (cb != null) cb(ok);
			}, "[facebook] sign in");
		}

		public static void Logout()
		{
			AY_Data.SetBool(AY_Data.STR_SYS, "fb_login", false, true);
			fbInvitableFriends.Clear();
			Debug.Log("[facebook] signed out");
		}

		public static void Share(Action<bool> cb = null) { AY_Api.Reply(cb, "[facebook] share"); }

		public static void InviteFriends(string title, string message, List<string> ids, Action<bool> cb)
		{
			AY_Api.Reply(cb, "[facebook] invite " + string.Join(",", ids) + ": " + title);
		}
	}

	public static class AY_Share
	{
		public static void ShareWithTwitter(string message, Action<bool> cb = null) { AY_Api.Reply(cb, "[twitter] share: " + message); }
	}

	// Local notifications: 0 never asked, 1 the request was shown, 2 registered (kept in "sys").
	public static class AY_Notification
	{
		const string KEY = "notification_reg";

		public static int IsLocalRegistered() { return AY_Data.GetInt(AY_Data.STR_SYS, KEY); }

		public static void MarkRegisterLocalRequstShown()
		{
			if (IsLocalRegistered() < 1) AY_Data.SetInt(AY_Data.STR_SYS, KEY, 1, true);
		}

		public static void RegisterLocal(Action<bool> cb)
		{
			AY_Data.SetInt(AY_Data.STR_SYS, KEY, 2, true);
			Debug.Log("[notification] registered");
			if (cb != null) cb(true);
		}

		public static void ScheduleLocal(int id, string message, DateTime at)
		{
			Debug.Log("[notification] #" + id + " at " + at.ToString("yyyy-MM-dd HH:mm") + ": " + message);
		}
	}

	// The store's billing: products from Data/iap.json, no prices or titles, and every purchase
	// answers unpaid (1) one frame later unless a test called SetTestPaid(true).
	public static class AY_IAPMgr
	{
		static bool s_TestPaid;
		static int s_LastBuyId;
		static readonly Dictionary<int, KeyValuePair<string, Action<int, int>>> s_Failed = new Dictionary<int, KeyValuePair<string, Action<int, int>>>();

		static AY_IAPMgr() { AY_Data.AddResourceCategory("iap", "Data/iap"); }
		static JSONNode Products { get { return AY_Data.GetJsonNode("iap", null); } }

		public static void SetTestPaid(bool paid) { s_TestPaid = paid; }

		public static List<string> GetAllIapKeys() { return Products.Keys.ToList(); }
		public static string GetIapData(string id, string key) { return Products[id][key].Value; }
		public static int GetProductHints(string id) { return Products[id]["hints"].AsInt; }

		public static void Buy(string id, Action<int, int> onResult) { Answer(++s_LastBuyId, id, onResult); }

		public static void TryBuyAgain(int buyId)
		{
			KeyValuePair<string, Action<int, int>> buy;
			if (s_Failed.Remove(buyId, out buy)) Answer(buyId, buy.Key, buy.Value);
		}

		public static void CancelBuy(int buyId) { s_Failed.Remove(buyId); }

		static void Answer(int buyId, string id, Action<int, int> onResult)
		{
			bool paid = s_TestPaid;
			Debug.Log("[store] purchase " + id + (paid ? ": paid" : ": unpaid"));
			if (!paid) s_Failed[buyId] = new KeyValuePair<string, Action<int, int>>(id, onResult);
			AY_Later.After(0, () => onResult(paid ? 0 : 1, buyId));
		}
	}
}
