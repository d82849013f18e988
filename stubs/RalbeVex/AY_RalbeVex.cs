// Stand-in for the RalbeVex SDK's core: the app base, version tracking, analytics, audio, device bridges.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SimpleJSON;
using UnityEngine;

namespace RalbeVex.Public
{
	public class AY_BaseGameApp : MonoBehaviour
	{
		// The running app, for the SDK's calls into it.
		public static AY_BaseGameApp main;

		protected void Awake()
		{
			main = this;
			DontDestroyOnLoad(gameObject);
		}

		protected virtual void OnVersionUpdate() { }
		protected virtual void OnADBannerButtonClick() { }

		// The base handles {"action": "add_item", "item": name (default "hint"), "value": count}.
		protected virtual bool DealRedeemAction(JSONNode actionJson)
		{
			if (actionJson == null || actionJson["action"].Value != "add_item")
				return false;
			string item = actionJson["item"] == null ? "hint" : actionJson["item"].Value;
			AY_ItemMgr.AddItemCount(item, actionJson["value"].AsInt, true);
			Debug.Log("[redeem] " + item + " +" + actionJson["value"].AsInt);
			return true;
		}

		internal void VersionUpdated() { OnVersionUpdate(); }
		internal void BannerButtonClicked() { OnADBannerButtonClick(); }
		internal bool RedeemAction(JSONNode actionJson) { return DealRedeemAction(actionJson); }
	}

	public static class AY_RalbeVex
	{
		static bool s_JustUpdated;

		// Compares appcfg's "ver" with the stored "sys"/"cur_ver": an older stored version is an
		// update (the one before is kept in "sys"/"pre_ver"); none stored is a new install.
		public static void Init()
		{
			int ver = AY_Data.GetInt("appcfg", "ver");
			int cur = AY_Data.GetInt(AY_Data.STR_SYS, "cur_ver");
			s_JustUpdated = cur > 0 && cur < ver;
			if (cur != ver)
			{
				AY_Data.SetInt(AY_Data.STR_SYS, "pre_ver", cur > 0 ? cur : ver);
				AY_Data.SetInt(AY_Data.STR_SYS, "cur_ver", ver, true);
			}
			if (s_JustUpdated && AY_BaseGameApp.main != null)
				AY_BaseGameApp.main.VersionUpdated();
		}

		public static bool IsJustUpdated() { return s_JustUpdated; }
		public static int GetVersionBeforeUpdate() { return AY_Data.GetInt(AY_Data.STR_SYS, "pre_ver", AY_Data.GetInt("appcfg", "ver")); }

		public static void SendSupportMail(string note = null) { Debug.Log("[mail] support mail" + (note == null ? "" : ": " + note)); }
		public static void OpenRatePage(string source) { Debug.Log("[store] rating page (" + source + ")"); }
		public static void MoveTaskToBack() { Debug.Log("[device] app moved to the background"); }
	}

	public static class AY_WebView
	{
		public static void ShowSupport() { Debug.Log("[webview] support page"); }
	}

	// Analytics: one log line an event.
	public static class AY_GTA
	{
		static void Track(string args = "", [CallerMemberName] string name = "")
		{
			Debug.Log(("[gta] " + name.Replace("Trackevent", "") + " " + args).TrimEnd());
		}

		public static void TrackeventAdView(string type, string provider) { Track(type + " " + provider); }
		public static void TrackeventAdClick(string type, string provider) { Track(type + " " + provider); }
		public static void TrackeventDailyLevelEnter(object state, string source) { Track(state + " " + source); }
		public static void TrackeventLevelBegin(int level, int size, string words) { Track(level + " " + size + " " + words); }
		public static void TrackeventLevelEnd(int result, int level, int swipes, int subLevel) { Track(result + " " + level + " " + swipes + " " + subLevel); }
		public static void TrackeventRateView() { Track(); }
		public static void TrackeventRateClick(string source) { Track(source); }
		public static void TrackeventQuestionnaireBegin() { Track(); }
		public static void TrackeventQuestionCmpl(int question, int answer) { Track(question + " " + answer); }
		public static void TrackeventQuestionnaireCmpl(string source, int cmplCount, int allDone) { Track(source + " " + cmplCount + " " + allDone); }
		public static void TrackeventShopView() { Track(); }
		public static void TrackeventShopClick(string button) { Track(button); }
		public static void TrackeventStartClick(string button) { Track(button); }
		public static void TrackeventTutorialView(string tutorial, string source) { Track(tutorial + " " + source); }
	}

	// The SDK's debug log, silent unless enabled.
	public static class AY_DebugForAY
	{
		public static bool enabled;
		public static void Log(string tag, string message) { if (enabled) Debug.Log("[" + tag + "] " + message); }
		public static void LogWarning(string tag, string message) { if (enabled) Debug.LogWarning("[" + tag + "] " + message); }
	}

	// No audio device here: the mute setting is kept, and a sound played goes to the SDK's debug log.
	public static class AY_AudioMgr
	{
		public static bool soundMute
		{
			get { return AY_Data.GetBool(AY_Data.STR_SYS, "sound_mute"); }
			set { AY_Data.SetBool(AY_Data.STR_SYS, "sound_mute", value, true); }
		}

		public static void PlaySound(string name) { if (!soundMute) AY_DebugForAY.Log("audio", name); }
	}

	// The SDK's events (the ad adapters' "adbanner_show", ...): nothing in the game listens to them,
	// so they go to the SDK's debug log.
	public class AY_EventDispatcher
	{
		public static readonly AY_EventDispatcher Instance = new AY_EventDispatcher();
		public void Dispatch(string evt, object arg = null) { AY_DebugForAY.Log("event", evt + " " + arg); }
	}

	// The Android bridge on a plain device: a phone 360 dp wide at the screen's size.
	public static class AY_Android
	{
		// AdMob's smart banner: 32 dp high up to 400 dp of screen height, 50 dp up to 720, else 90.
		public static int GetSmartBannerHeightPixel()
		{
			float density = Screen.width / 360f;
			float heightDp = Screen.height / density;
			return Mathf.RoundToInt((heightDp <= 400 ? 32 : heightDp <= 720 ? 50 : 90) * density);
		}

		// AdMob's device id is the MD5 of the device's id in upper-case hex.
		public static string GetAdmobDeviceId()
		{
			byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
			return Convert.ToHexString(hash);
		}

		public static AndroidJavaObject GetCurrentActivity() { return new AndroidJavaObject("android.app.Activity"); }
	}

	public static class AY_Utils
	{
		public static GameObject GetCanvasRoot() { return GameObject.Find("Canvas"); }
	}

	// Runs an action after a delay in unscaled time, never in the frame that asked (a hidden object).
	internal class AY_Later : MonoBehaviour
	{
		static AY_Later s_Main;
		readonly List<(int frame, float time, Action action)> m_Jobs = new List<(int, float, Action)>();

		public static void After(float seconds, Action action)
		{
			if (!s_Main)
			{
				var go = new GameObject("AY_Later");
				DontDestroyOnLoad(go);
				s_Main = go.AddComponent<AY_Later>();
			}
			s_Main.m_Jobs.Add((Time.frameCount, Time.unscaledTime + seconds, action));
		}

		void Update()
		{
			for (int i = 0; i < m_Jobs.Count; i++)
			{
				var job = m_Jobs[i];
				if (job.frame < Time.frameCount && job.time <= Time.unscaledTime)
				{
					m_Jobs.RemoveAt(i--);
					job.action();
				}
			}
		}
	}
}

namespace RalbeVex.IAP { internal static class Namespace { } }
namespace RalbeVex.Deprecated { internal static class Namespace { } }
namespace RalbeVexUnity.Public { internal static class Namespace { } }
