// The host program: it does the engine's part. It builds the scene, steps the frames and delivers
// the user's commands (see README) to the game.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using AYUI;
using AYUI.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameHost
{
	const float Frame = 1f / 60f;

	AY_ViewManager viewManager { get { return AY_ViewManager.main; } }

	// Builds the scene's objects as the game's scene holds them and runs the first frames.
	public void Start()
	{
		var canvas = new GameObject("Canvas", typeof(Canvas));
		(canvas.transform as RectTransform).sizeDelta = new Vector2(1080, 1920);
		canvas.AddComponent<AY_ViewManager>();
		var views = JsonNode.Parse(Resources.Load<TextAsset>("Data/views").text);
		SceneLoader.Build("LevelThumbnailCreater", views["LevelThumbnailCreater"], canvas.transform);
		new GameObject("ScreenshotCapturer", typeof(ScreenshotCapturer));
		new GameObject("GameApp", typeof(GameApp));
		Settle();
	}

	// Runs one command line and returns what it printed.
	public string Run(string line)
	{
		var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#"))
			return string.Empty;
		string before = Stack();
		var output = new StringBuilder();
		string arg = parts.Length > 1 ? parts[1] : null;
		switch (parts[0])
		{
			case "tap": WaitForInput(); output.Append(Tap(arg, parts.Length > 2 ? parts[2] : null)); break;
			case "type": WaitForInput(); output.Append(Type(arg, string.Join(" ", parts.Skip(2)))); break;
			case "swipe": WaitForInput(); output.Append(Swipe(parts.Skip(1).ToArray())); break;
			case "back": WaitForInput(); viewManager.Back(); break;
			// The part the maker's SDK plays: it pops a dialog the game itself never opens.
			case "open":
				if (!typeof(AY_DialogView).IsAssignableFrom(typeof(GameApp).Assembly.GetType(arg ?? "")))
					return "no dialog " + arg + "\n";
				WaitForInput();
				viewManager.PopupDialogByDef(arg);
				break;
			case "focus": EngineHost.Broadcast("OnApplicationFocus", arg == "on"); break;
			case "pause": EngineHost.Broadcast("OnApplicationPause", arg == "on"); break;
			case "net":
				Application.internetReachability = arg == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				break;
			case "wait": EngineHost.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "show": return Show();
			default: return "unknown command: " + parts[0] + "\n";
		}
		Settle();
		string after = Stack();
		if (after != before)
			output.AppendLine(after);
		return output.ToString();
	}

	// Lets frames pass until input is no longer blocked and the letters stand still, as a user
	// waits for the screen.
	void WaitForInput()
	{
		for (int i = 0; i < 600 && (viewManager.inputBlocked || viewManager.GetCurrScreen() is PlayScreenBase p && p.coreController.animating); i++)
			EngineHost.Step(Frame);
	}

	void Settle()
	{
		EngineHost.Run(0.1f);
		WaitForInput();
	}

	string Stack()
	{
		var names = viewManager.GetCurrViews().Select(v => v.viewName);
		return "[" + string.Join(" > ", names) + "]";
	}

	// An active object of that name first, else a hidden one.
	static Transform Find(Transform root, string name)
	{
		return root.GetComponentsInChildren<Transform>(true).Where(t => t.name == name)
			.OrderBy(t => t.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
	}

	string Tap(string name, string arg)
	{
		AY_View view = viewManager.TopView;
		Transform canvas = viewManager.transform;
		// Else an object that sits on the canvas outside the views (the banner's button).
		Transform target = Find(view.transform, name) ?? Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild)
			.FirstOrDefault(t => t.name == name && t.GetComponent<AY_View>() == null);
		if (target != null && !target.gameObject.activeInHierarchy)
			return name + " is hidden\n";
		int index;
		var grid = view.GetComponentInChildren<AY_GridView>();
		if (target == null && grid != null && int.TryParse(name, out index) && index < grid.items.Count)
			target = grid.items[index].gameObject.transform;
		if (target != null && target.GetComponent<IPointerClickHandler>() != null)
		{
			Send<IPointerClickHandler>(target.gameObject, h => h.OnPointerClick(new PointerEventData(null)));
			return string.Empty;
		}
		var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		var method = view.GetType().GetMethod("On" + name + "Click", flags);
		if (method == null)
			return "no " + name + " on " + view.viewName + "\n";
		method.Invoke(method.IsStatic ? null : view, method.GetParameters().Length == 1 ? new object[] { arg } : null);
		return string.Empty;
	}

	string Type(string field, string text)
	{
		var input = Find(viewManager.TopView.transform, field)?.GetComponent<InputField>();
		if (input == null)
			return "no field " + field + "\n";
		input.text = text;
		return string.Empty;
	}

	string Swipe(string[] cells)
	{
		var screen = viewManager.GetCurrScreen() as PlayScreenBase;
		if (screen == null)
			return "not on the play screen\n";
		var blocks = cells.Select(c => c.Split(',')).Select(rc => screen.coreController.GetCharBlock(int.Parse(rc[0]), int.Parse(rc[1]))).ToList();
		if (blocks.Count == 0 || blocks.Contains(null))
			return "no letter at one of " + string.Join(" ", cells) + "\n";
		var pointer = new PointerEventData(null);
		for (int i = 0; i < blocks.Count; i++)
		{
			if (i == 0)
				Send<IPointerDownHandler>(blocks[i], h => h.OnPointerDown(pointer));
			else
				Send<IPointerEnterHandler>(blocks[i], h => h.OnPointerEnter(pointer));
			EngineHost.Step(Frame);
		}
		Send<IPointerUpHandler>(blocks[blocks.Count - 1], h => h.OnPointerUp(pointer));
		return string.Empty;
	}

	static void Send<T>(GameObject target, Action<T> action)
	{
		foreach (var handler in target.GetComponents<T>())
			action(handler);
	}

	// The screen and dialogs open, every active text of them, and on the play screen the letter
	// map and the answer slots (in place of the board's own texts).
	string Show()
	{
		var sb = new StringBuilder(Stack() + "\n");
		foreach (var view in viewManager.GetCurrViews().Reverse())
		{
			sb.AppendLine(view.viewName + ":");
			foreach (var text in view.GetComponentsInChildren<Text>())
				if (!string.IsNullOrEmpty(text.text) && text.GetComponentInParent<CoreController>() == null)
					sb.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
			foreach (var field in view.GetComponentsInChildren<InputField>())
				if (field.text.Length > 0)
					sb.AppendLine("  " + field.name + ": " + field.text);
			var play = view as PlayScreenBase;
			if (play != null && play.coreController.levelInfo != null)
			{
				int size = play.coreController.levelInfo.mapSize;
				for (int r = 0; r < size; r++)
				{
					sb.Append("  map " + r + ": ");
					for (int c = 0; c < size; c++)
						sb.Append(play.coreController.GetChar(r, c) == LevelInfo.NULL_CHAR ? '.' : play.coreController.GetChar(r, c)).Append(' ');
					sb.AppendLine();
				}
				sb.AppendLine("  answers: " + string.Join("  ", play.coreController.GetAnswerSlots()));
			}
		}
		return sb.ToString();
	}
}
