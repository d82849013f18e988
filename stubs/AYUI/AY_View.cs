// Stand-in for the maker's UI framework (AYUI): the views and their effects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AYUI;

namespace AYUI.UIFrame
{
	public enum AY_ViewType { Screen, Dialog }

	public enum AY_EffectType { Default, None }

	// Components that get OnViewInit, OnViewEnterEnd and OnViewExitBegin from their view.
	public interface IAY_ViewAttachment { }

	// Components that play the effect's clips ("enter", "exit", "toLeft", ...) of their view.
	public interface IAY_AnimClip
	{
		void Play(string animName);
	}

	public static class AY_ViewUtil
	{
		public static void TransformFullParent(RectTransform rt)
		{
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
		}
	}

	public class AY_View : MonoBehaviour
	{
		public const string SCREEN_CHANGE = "ScreenChange", SCREEN_FORWARD = "ScreenForward", SCREEN_BACK = "ScreenBack",
			DIALOG_OPEN = "DialogOpen", DIALOG_CLOSE = "DialogClose", SUB_VIEW_OPEN = "SubViewOpen", SUB_VIEW_CLOSE = "SubViewClose";
		// Screen changes to and from this screen play "exitToPlay" and "enterFromPlay".
		const string PLAY_SCREEN = "PlayGroundScreen";

		internal bool inited, fresh;
		internal Action transitionEnd;
		internal Coroutine transition;
		float disabledUntil;
		Dictionary<Transform, Vector3> homes;

		public string viewName { get { return name; } }
		public AY_ViewManager viewManager { get { return AY_ViewManager.main; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public bool interactable { get { return transitionEnd == null && Time.time >= disabledUntil; } }

		public virtual void OnInit() { }
		public virtual void OnLoad(object args) { }
		public virtual void OnEnterBegin() { }
		public virtual void OnEnterEnd() { }
		public virtual void OnExitBegin() { }
		public virtual void OnUnload() { }

		internal virtual void Load(object args)
		{
			// Objects that the effects move start each showing from where the view data put them.
			if (homes == null)
			{
				homes = new Dictionary<Transform, Vector3>();
				foreach (var c in GetComponentsInChildren<MonoBehaviour>(true))
					if (c is IAY_AnimClip) homes[c.transform] = c.transform.localPosition;
			}
			foreach (var h in homes) h.Key.localPosition = h.Value;
			OnLoad(args);
			Notify("OnViewInit");
		}

		internal void Notify(string message)
		{
			foreach (var c in GetComponentsInChildren<MonoBehaviour>())
				if (c is IAY_ViewAttachment) Call(c, message);
		}

		internal void PlayClips(string[] clips)
		{
			foreach (var c in GetComponentsInChildren<MonoBehaviour>())
				if (c is IAY_AnimClip)
					foreach (var clip in clips) ((IAY_AnimClip)c).Play(clip);
		}

		public void SetDisable(float time = 0)
		{
			disabledUntil = Mathf.Max(disabledUntil, time > 0 ? Time.time + time : float.MaxValue);
		}

		public void SetEnable()
		{
			disabledUntil = 0;
		}

		public void WaitForSecondsDo(float seconds, Action action)
		{
			StartCoroutine(Wait(new WaitForSeconds(seconds), 1, action));
		}

		public void WaitForFramesDo(int frames, Action action)
		{
			StartCoroutine(Wait(null, frames, action));
		}

		IEnumerator Wait(object step, int count, Action action)
		{
			while (count-- > 0) yield return step;
			action();
		}

		// Closes the dialog view; notify raises its onClose at the end.
		public void CloseView(AY_View view, bool notify, Hashtable effect)
		{
			viewManager.CloseDialog(view as AY_DialogView, effect, notify);
		}

		// A click on the button NAME: On<NAME>Click of the view. Nothing happens while input is
		// blocked or when the view's object of that name is hidden or not interactable.
		public bool ClickButton(string name, string arg = null)
		{
			var m = Method(GetType(), "On" + name + "Click");
			if (m == null) return false;
			var o = Array.Find(GetComponentsInChildren<Transform>(true), t => t.name == name);
			var b = o != null ? o.GetComponent<AY_Button>() : null;
			if (viewManager.inputBlocked || !interactable || o != null && (!o.gameObject.activeInHierarchy || b != null && !b.interactable))
				return true;
			m.Invoke(m.IsStatic ? null : this, m.GetParameters().Length > 0 ? new object[] { arg } : null);
			return true;
		}

		internal static bool CanInput(Component c)
		{
			var v = c.GetComponentInParent<AY_View>();
			return v != null && v.interactable && !AY_ViewManager.main.inputBlocked;
		}

		static MethodInfo Method(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				var m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) return m;
			}
			return null;
		}

		internal static bool Call(object target, string name)
		{
			var m = Method(target.GetType(), name);
			if (m != null) m.Invoke(target, null);
			return m != null;
		}

		public static Hashtable GetEffectParam(string to, string from, string type = SCREEN_CHANGE)
		{
			return GetEffectParam(to, from, 0, type);
		}

		// The effect of a change from view "from" to view "to": the clips that the leaving ("exit")
		// and the coming ("enter") view play, and its time. Variant 1 is a change that follows a win
		// view: the leaving view goes without clips and the coming one also plays "increase".
		public static Hashtable GetEffectParam(string to, string from, int variant, string type)
		{
			var enter = new List<string>();
			var exit = new List<string>();
			if (type == SCREEN_CHANGE || type == SCREEN_FORWARD || type == SCREEN_BACK)
			{
				enter.Add(from == PLAY_SCREEN ? "enterFromPlay" : "enter");
				exit.Add(to == PLAY_SCREEN ? "exitToPlay" : "exit");
				if (type != SCREEN_CHANGE)
				{
					bool fwd = type == SCREEN_FORWARD;
					exit.Add(fwd ? "toLeft" : "toRight");
					enter.Add(fwd ? "fromRight" : "fromLeft");
				}
			}
			else if (type == DIALOG_OPEN || type == SUB_VIEW_OPEN)
				enter.AddRange(new[] { "enter", "fromBottom" });
			else
				exit.AddRange(new[] { "exit", "toBottom" });
			if (type == SUB_VIEW_OPEN || variant == 1)
				enter.Add("increase");
			if (variant == 1)
				exit.Clear();
			return AY_Tween.Hash("name", type, "variant", variant, "time", 0.3f, "enter", enter.ToArray(), "exit", exit.ToArray());
		}
	}

	public class AY_ScreenView : AY_View
	{
	}

	public class AY_DialogView : AY_View
	{
		public int closeDetail;
		public UnityEvent<int> onBeginClose = new UnityEvent<int>();
		public UnityEvent<int> onClose = new UnityEvent<int>();
		protected bool _closing;
		protected bool _closeCancelled;

		internal override void Load(object args)
		{
			_closing = _closeCancelled = false;
			closeDetail = 0;
			base.Load(args);
		}

		// Called from an onBeginClose listener: the dialog stays until someone closes it.
		public void CancelClose()
		{
			_closeCancelled = true;
		}

		protected virtual void NormalClose()
		{
			if (_closing) return;
			_closing = true;
			onBeginClose.Invoke(closeDetail);
			if (!_closeCancelled)
				viewManager.CloseDialog(viewName, GetEffectParam(null, null, DIALOG_CLOSE));
		}

		internal void Close()
		{
			NormalClose();
		}

		protected void OnBtnCloseClick()
		{
			NormalClose();
		}
	}

	// The framework's message box (AY_ViewManager.ShowMessage): a title, a text and an OK button.
	public class AY_PopupBox : AY_DialogView
	{
		public enum AY_PopupExitDetail { OnBackButton = 0, OnClick = 1 }

		public Text m_Title;
		public Text m_Text;

		public override void OnLoad(object args)
		{
			var lines = (string[])args;
			m_Title.text = lines[0];
			m_Text.text = lines[1];
		}

		void OnBtnOKClick()
		{
			closeDetail = (int)AY_PopupExitDetail.OnClick;
			NormalClose();
		}
	}
}

namespace AYUI.Utils
{
	static class AY_UtilsNamespace { }
}

namespace AYUI.Framework
{
	static class AY_FrameworkNamespace { }
}
