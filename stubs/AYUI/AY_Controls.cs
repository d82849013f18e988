// Stand-in for the maker's UI framework (AYUI): buttons, toggles and the grid view.
using System;
using System.Collections;
using System.Collections.Generic;
using AYUI.UIFrame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AYUI.UIFrame
{
	// A click flips isOn (in an AY_ToggleGroup: selects this one) and raises onClick(name).
	public class AY_Toggle : MonoBehaviour, IPointerClickHandler
	{
		public bool isOn;
		public UnityEvent<string> onClick = new UnityEvent<string>();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!AY_View.CanInput(this)) return;
			var group = GetComponentInParent<AY_ToggleGroup>();
			if (group != null) group.Select(this);
			else isOn = !isOn;
			onClick.Invoke(name);
		}
	}
}

namespace AYUI
{
	// A click calls On<object name>Click on its view.
	public class AY_Button : MonoBehaviour, IPointerClickHandler
	{
		public bool interactable = true;

		public void OnPointerClick(PointerEventData eventData)
		{
			var view = GetComponentInParent<AY_View>();
			if (view != null) view.ClickButton(name);
		}
	}

	// One choice among the AY_Toggles below it.
	public class AY_ToggleGroup : MonoBehaviour
	{
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();
		int m_Selected = -1;

		// False while the first choice is reported, true for every later one.
		public bool isAllreadySelected { get; private set; }

		public int SelectedIndex
		{
			get { return m_Selected; }
			set
			{
				m_Selected = value;
				var toggles = GetComponentsInChildren<AY_Toggle>(true);
				for (int i = 0; i < toggles.Length; i++) toggles[i].isOn = i == value;
			}
		}

		void OnEnable()
		{
			SelectedIndex = -1;
			isAllreadySelected = false;
		}

		internal void Select(AY_Toggle toggle)
		{
			SelectedIndex = Array.IndexOf(GetComponentsInChildren<AY_Toggle>(true), toggle);
			onValueChanged.Invoke(SelectedIndex);
			isAllreadySelected = true;
		}
	}

	// Items in rows of three 320-unit cells; an item is an object named by its caption with its icon,
	// its texts (caption, description, each text of its extra, and "locked" when locked).
	public class AY_GridView : MonoBehaviour
	{
		public class GridItem : MonoBehaviour, IPointerClickHandler
		{
			public string caption;
			public int itemIndex;
			public bool unlocked;
			internal AY_GridView grid;
			internal Image image;

			public Sprite icon
			{
				get { return image.sprite; }
				set { image.sprite = value; }
			}

			public void OnPointerClick(PointerEventData eventData)
			{
				if (unlocked && AY_View.CanInput(this)) grid.onItemPointerClick.Invoke(this);
			}
		}

		const int Columns = 3;
		const float Cell = 320;
		public bool autoItemEnterAnim = true;
		public List<GridItem> items = new List<GridItem>();
		public UnityEvent<GridItem> onItemPointerClick = new UnityEvent<GridItem>();
		RectTransform content;

		public float alpha
		{
			get { return Group.alpha; }
			set { Group.alpha = value; }
		}

		CanvasGroup Group
		{
			get
			{
				var g = GetComponent<CanvasGroup>();
				return g != null ? g : gameObject.AddComponent<CanvasGroup>();
			}
		}

		RectTransform Content
		{
			get
			{
				if (content == null)
				{
					content = (RectTransform)new GameObject("Content").transform;
					content.SetParent(transform, false);
				}
				return content;
			}
		}

		public void Init()
		{
			foreach (var item in items)
			{
				item.gameObject.SetActive(false);
				Destroy(item.gameObject);
			}
			items.Clear();
			if (content != null) content.anchoredPosition = Vector2.zero;
		}

		// The items belong to one showing of the view.
		void OnDisable()
		{
			Init();
		}

		public GridItem AddItem(string caption, Sprite icon, string description, bool unlocked, Hashtable extra = null)
		{
			var go = new GameObject(caption);
			go.transform.SetParent(Content, false);
			int i = items.Count;
			((RectTransform)go.transform).anchoredPosition = new Vector2(i % Columns * Cell, -(i / Columns) * Cell);
			var item = go.AddComponent<GridItem>();
			item.grid = this;
			item.caption = caption;
			item.itemIndex = i;
			item.unlocked = unlocked;
			item.image = Child(go, "Icon").AddComponent<Image>();
			item.icon = icon;
			AddText(go, "Caption", caption);
			AddText(go, "Description", description);
			if (extra != null)
				foreach (DictionaryEntry e in extra)
					if (e.Value is string) AddText(go, (string)e.Key, (string)e.Value);
			if (!unlocked) AddText(go, "Lock", "locked");
			items.Add(item);
			if (autoItemEnterAnim) Anim(item, true, 0);
			return item;
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static void AddText(GameObject parent, string name, string text)
		{
			if (text != null) Child(parent, name).AddComponent<Text>().text = text;
		}

		// Scrolls the content so that the row of item index is at the top.
		public void ScrollTo(int index)
		{
			Content.anchoredPosition = new Vector2(0, Mathf.Max(0, index) / Columns * Cell);
		}

		public void PlayItemsEnterAnim()
		{
			for (int i = 0; i < items.Count; i++) Anim(items[i], true, i * 0.03f);
		}

		public void PlayItemsExitAnim()
		{
			for (int i = 0; i < items.Count; i++) Anim(items[i], false, i * 0.02f);
		}

		static void Anim(GridItem item, bool enter, float delay)
		{
			if (enter) item.transform.localScale = new Vector3(0, 0, 1);
			AY_Tween.ScaleTo(item.gameObject, AY_Tween.Hash("x", enter ? 1 : 0, "y", enter ? 1 : 0, "time", 0.3f, "delay", delay,
				"easetype", enter ? AY_Tween.EaseType.easeOutBack : AY_Tween.EaseType.easeInBack));
		}
	}
}
