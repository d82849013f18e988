// Stand-in for the maker's UI framework (AYUI): the view manager on the canvas. One current screen
// and a stack of dialogs, each built on first use from Resources/Data/views.json and kept (one
// whose data says "fresh": true is built anew for each showing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Events;

namespace AYUI.UIFrame
{
	public class AY_ViewManager : MonoBehaviour
	{
		public static AY_ViewManager main;
		static JsonNode s_ViewData;

		readonly Dictionary<string, AY_View> views = new Dictionary<string, AY_View>();
		readonly List<AY_DialogView> dialogs = new List<AY_DialogView>();
		readonly List<string> history = new List<string>();
		readonly Dictionary<string, UnityAction> events = new Dictionary<string, UnityAction>();
		AY_View screen;
		float disabledUntil;
		GameObject hud;
		float hudUntil;
		bool hudBlocks;

		void Awake()
		{
			main = this;
		}

		public AY_View TopView { get { return dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : screen; } }

		// SetDisable in force, the loading mark up, a transition running, or the top view disabled.
		public bool inputBlocked
		{
			get
			{
				if (Time.time < disabledUntil || hudBlocks && hud.activeSelf) return true;
				foreach (var v in views.Values)
					if (v != null && v.transitionEnd != null) return true;
				return TopView != null && !TopView.interactable;
			}
		}

		string currName { get { return screen != null ? screen.viewName : null; } }

		public void Init()
		{
			GotoScreen("HomeScreen");
		}

		AY_View GetView(string name)
		{
			AY_View v;
			if (views.TryGetValue(name, out v)) Finish(v);
			if (views.TryGetValue(name, out v) && v != null) return v;
			if (s_ViewData == null)
				s_ViewData = JsonNode.Parse(Resources.Load<TextAsset>("Data/views").text);
			var spec = s_ViewData[name] != null ? s_ViewData[name].DeepClone().AsObject() : new JsonObject();
			if (spec["class"] == null) spec["class"] = name;
			spec["active"] = false;
			v = SceneLoader.Build(name, spec, transform).GetComponent<AY_View>();
			v.fresh = (bool?)spec["fresh"] == true;
			views[name] = v;
			return v;
		}

		// The dialogs open are dropped (without their onClose); going to the current screen does
		// nothing more.
		public void GotoScreen(string name, Hashtable effect = null, object args = null)
		{
			var next = GetView(name);
			while (dialogs.Count > 0)
			{
				var d = dialogs[dialogs.Count - 1];
				dialogs.Remove(d);
				Exit(d, null, false);
			}
			if (next == screen) return;
			int i = history.IndexOf(name);
			if (i >= 0) history.RemoveRange(i, history.Count - i);
			else if (screen != null) history.Add(screen.viewName);
			var prev = screen;
			screen = next;
			if (prev != null) Exit(prev, effect, false);
			Enter(next, effect, args);
		}

		public void GotoScreenForward(string name, Hashtable effect = null, object args = null)
		{
			GotoScreen(name, effect ?? AY_View.GetEffectParam(name, currName, AY_View.SCREEN_FORWARD), args);
		}

		// To the named screen, or to the one before the current one.
		public void GotoScreenBack(string name = null, Hashtable effect = null, object args = null)
		{
			name = name ?? (history.Count > 0 ? history[history.Count - 1] : null);
			if (name != null)
				GotoScreen(name, effect ?? AY_View.GetEffectParam(name, currName, AY_View.SCREEN_BACK), args);
		}

		// A dialog already open is reloaded on top.
		public void PopupDialog(string name, Hashtable effect = null, object args = null)
		{
			var old = GetDialog(name);
			if (old != null && dialogs.Remove(old))
				Exit(old, null, false);
			var d = (AY_DialogView)GetView(name);
			dialogs.Add(d);
			Enter(d, effect, args);
		}

		public void PopupDialogByDef(string name, object args = null)
		{
			PopupDialog(name, AY_View.GetEffectParam(name, currName, AY_View.DIALOG_OPEN), args);
		}

		public void CloseDialog(string name, Hashtable effect = null)
		{
			CloseDialog(GetDialog(name), effect, true);
		}

		internal void CloseDialog(AY_DialogView d, Hashtable effect, bool notify)
		{
			if (d != null && dialogs.Remove(d)) Exit(d, effect, notify);
		}

		public void CloseCurrDialog(AY_EffectType type = AY_EffectType.Default)
		{
			var d = TopView as AY_DialogView;
			if (d != null)
				CloseDialog(d, type == AY_EffectType.None ? null : AY_View.GetEffectParam(currName, d.viewName, AY_View.DIALOG_CLOSE), true);
		}

		public void CloseCurrDialogByDef()
		{
			CloseCurrDialog();
		}

		// An open dialog, or one still closing (its onClose listeners look it up).
		public AY_DialogView GetDialog(string name)
		{
			AY_View v;
			return views.TryGetValue(name, out v) && v.gameObject.activeSelf ? v as AY_DialogView : null;
		}

		public string GetCurrDialogName()
		{
			return dialogs.Count > 0 ? dialogs[dialogs.Count - 1].viewName : null;
		}

		public AY_View[] GetCurrViews()
		{
			var list = new List<AY_View>();
			if (screen != null) list.Add(screen);
			list.AddRange(dialogs);
			return list.ToArray();
		}

		public AY_View GetCurrScreen()
		{
			return screen;
		}

		public void SetDisable(float time = 0)
		{
			disabledUntil = Mathf.Max(disabledUntil, time > 0 ? Time.time + time : float.MaxValue);
		}

		public void SetEnable()
		{
			disabledUntil = 0;
		}

		// The loading mark: an object on top of the views, hidden again after timeout seconds (> 0).
		public static void SetLoadingHud(bool show, float timeout, bool block = true)
		{
			var m = main;
			if (m.hud == null)
			{
				m.hud = new GameObject("LoadingHud");
				m.hud.transform.SetParent(m.transform, false);
			}
			m.hud.SetActive(show);
			m.hud.transform.SetAsLastSibling();
			m.hudBlocks = block;
			m.hudUntil = timeout > 0 ? Time.time + timeout : float.MaxValue;
		}

		public static void ShowMessage(string title, string text)
		{
			main.PopupDialogByDef("MessageDialog", new[] { title, text });
		}

		public void AddListener(string evt, UnityAction callback)
		{
			UnityAction a;
			events.TryGetValue(evt, out a);
			events[evt] = a - callback + callback;
		}

		public void DispatchEvent(string evt)
		{
			UnityAction a;
			if (events.TryGetValue(evt, out a) && a != null) a();
		}

		// The back key: the top view's OnAndroidBackClick, else the top dialog closes as its close
		// button would, else the previous screen.
		public void Back()
		{
			var v = TopView;
			if (v == null || inputBlocked || AY_View.Call(v, "OnAndroidBackClick")) return;
			var d = v as AY_DialogView;
			if (d != null) d.Close();
			else GotoScreenBack();
		}

		void Update()
		{
			if (hud != null && hud.activeSelf && Time.time >= hudUntil) hud.SetActive(false);
		}

		void Enter(AY_View v, Hashtable effect, object args)
		{
			Finish(v);
			v.gameObject.SetActive(true);
			v.transform.SetAsLastSibling();
			if (!v.inited)
			{
				v.inited = true;
				v.OnInit();
			}
			v.Load(args);
			v.OnEnterBegin();
			Run(v, effect, true, () =>
			{
				v.OnEnterEnd();
				v.Notify("OnViewEnterEnd");
			});
		}

		void Exit(AY_View v, Hashtable effect, bool notify)
		{
			Finish(v);
			v.OnExitBegin();
			v.Notify("OnViewExitBegin");
			Run(v, effect, false, () =>
			{
				var d = v as AY_DialogView;
				int detail = d != null ? d.closeDetail : 0;
				v.OnUnload();
				if (notify) d.onClose.Invoke(detail);
				if (dialogs.Contains(d)) return;
				v.gameObject.SetActive(false);
				if (v.fresh)
				{
					views.Remove(v.viewName);
					Destroy(v.gameObject);
				}
			});
		}

		// Without an effect the change ends at once; with one it plays the clips and takes its time.
		void Run(AY_View v, Hashtable effect, bool enter, Action end)
		{
			v.transitionEnd = end;
			if (effect == null)
				Finish(v);
			else
			{
				if (!effect.ContainsKey("time"))
					effect = AY_View.GetEffectParam(null, null, effect["name"] as string ?? AY_View.SCREEN_CHANGE);
				v.transition = StartCoroutine(Transit(v, effect, enter));
			}
		}

		IEnumerator Transit(AY_View v, Hashtable effect, bool enter)
		{
			// One frame first, so objects just shown have run Start.
			yield return null;
			v.PlayClips((string[])effect[enter ? "enter" : "exit"]);
			yield return new WaitForSeconds(Convert.ToSingle(effect["time"]));
			yield return null;
			v.transition = null;
			Finish(v);
		}

		void Finish(AY_View v)
		{
			var end = v.transitionEnd;
			if (end == null) return;
			v.transitionEnd = null;
			if (v.transition != null)
			{
				StopCoroutine(v.transition);
				v.transition = null;
			}
			end();
		}
	}
}
