/*
 * Runs a level's letter board: InitLevel copies the level's row-major queue into the current map,
 * then InitCharBlocks builds one CharBlock a cell and InitAnswer one text slot a letter, so
 * InitLevel must come first. CharBlock pointer events drive OnBlockDown, OnBlockEnter and
 * OnBlockUp, which grow a path of touched cells; on release a word it spells is taken off and the
 * letters above fall. FindPlan searches the remaining board depth first to detect a stuck board,
 * to solve it and to replay a hint. The coroutines animCo (scaling) and playCo (replays) gate
 * input while they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The letter board of a level: the map, the swipes, the answer slots, hints and the solution.
// Cells are indexed row-major (row * mapSize + col); LevelInfo.NULL_CHAR is an empty cell.
public class CoreController : MonoBehaviour {
	public interface IParamSegment {
		string mapSize { get; }
	}

	public interface INamedParam {
		string name { get; }
	}

	/// <summary>
	/// Per-level counters; a fresh one is made on Awake and on every InitLevel, and trySwipeCount
	/// grows once for each release of a valid press.
	/// </summary>
	public class LevelTracker {
		public int trySwipeCount;
	}

	/// <summary>
	/// Area the occupied part of the map is fitted into; its width-to-height ratio decides which
	/// axis fills it.
	/// </summary>
	[SerializeField]
	private Vector2 m_Bounds = new Vector2(900, 900);
	[SerializeField]
	private Vector2 m_Spacing = new Vector2(12, 12);
	/// <summary>
	/// Seconds of the blocks' scale-in; the scale-out takes half of it.
	/// </summary>
	[SerializeField]
	private float m_EnterDuration = 0.4f;
	/// <summary>
	/// Seconds between letters of a replayed path; a hint replay holds its finished path twice as
	/// long.
	/// </summary>
	[SerializeField]
	private float m_StepTime = 0.2f;

	// Raised for the screen that owns the board.
	public Action<int> onWordRight;
	/// <summary>
	/// onStuck follows a found word after which no order of the remaining words can be taken;
	/// onOverstep follows a swipe into a cell not adjacent to the path's end; onPressedStrChanged
	/// follows every path change, clearing included.
	/// </summary>
	public Action onStuck, onPressedStrChanged, onOverstep;
	public Action<LevelRecord> onRecordChanged;

	public LevelInfo levelInfo { get; private set; }
	public LevelRecord levelRecord { get; private set; }
	public LevelTracker levelTracker { get; private set; }
	public string pressedString { get; private set; }
	public bool solving { get; private set; }
	/// <summary>
	/// Only the scale animation counts; a replay in playCo does not.
	/// </summary>
	public bool animating { get { return animCo != null; } }

	/// <summary>
	/// Side of the square map; map is the current board, startMap the board as the level began,
	/// found one flag a word, path the touched cells in order, and pressing whether a press began
	/// on a letter.
	/// </summary>
	int n;
	string[] words;
	char[,] map, startMap;
	bool[] found;
	bool pressing;
	int fontSize;
	readonly List<int> path = new List<int>();
	CharBlock[] blocks = new CharBlock[0];
	Text[][] slots = new Text[0][];
	readonly List<GameObject> rows = new List<GameObject>();
	RectTransform blockRoot, answerRoot;
	Coroutine animCo, playCo;

	void Awake()
	{
		blockRoot = NewChild("Blocks", transform);
		answerRoot = NewChild("Answers", transform);
		// Set here so levelTracker and pressedString are never null before the first InitLevel.
		levelTracker = new LevelTracker();
		pressedString = string.Empty;
	}

	static RectTransform NewChild(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.transform as RectTransform;
	}

	/// <summary>
	/// Both the hold marker and the null marker count as empty; InitLevel turns each into
	/// NULL_CHAR, so later board code tests NULL_CHAR alone.
	/// </summary>
	static bool IsEmpty(char c)
	{
		return c == LevelInfo.HOLD_CHAR || c == LevelInfo.NULL_CHAR;
	}

	// realSize: columns and rows from the first to the last occupied one. offset: where the
	// occupied part's centre lies from the map's centre, in half cells (x right, y up).
	public static void CalcRealMapSize(char[,] map, out Vector2 realSize, out Vector2 offset)
	{
		int rows = map.GetLength(0), cols = map.GetLength(1);
		int r0 = rows, r1 = -1, c0 = cols, c1 = -1;
		for (int r = 0; r < rows; r++) {
			for (int c = 0; c < cols; c++) {
				if (!IsEmpty(map[r, c])) {
					r0 = Mathf.Min(r0, r); r1 = Mathf.Max(r1, r);
					c0 = Mathf.Min(c0, c); c1 = Mathf.Max(c1, c);
				}
			}
		}
		// A map with no letters gives zero size and zero offset.
		if (r1 < 0) {
			realSize = offset = Vector2.zero;
			return;
		}
		realSize = new Vector2(c1 - c0 + 1, r1 - r0 + 1);
		// Example: a 4x4 map with letters only in rows 1-2 and columns 0-1 gives realSize (2,2);
		// offset x is 0 - (3 - 1) = -2 half cells, the occupied centre one cell left of the map
		// centre, and offset y is (3 - 2) - 1 = 0.
		offset = new Vector2(c0 - (cols - 1 - c1), (rows - 1 - r1) - r0);
	}

	public void InitLevel(LevelInfo levelInfo, LevelRecord record)
	{
		this.levelInfo = levelInfo;
		levelRecord = record;
		levelTracker = new LevelTracker();
		n = levelInfo.mapSize;
		words = levelInfo.words;
		startMap = new char[n, n];
		// The queue must hold at least n*n characters; character i goes to row i / n, column i %
		// n.
		for (int i = 0; i < n * n; i++) {
			char c = levelInfo.queue[i];
			startMap[i / n, i % n] = IsEmpty(c) ? LevelInfo.NULL_CHAR : c;
		}
		// A copy, so Restart can return to startMap after Take has changed the board.
		map = (char[,])startMap.Clone();
		found = new bool[words.Length];
		path.Clear();
		pressing = false;
		pressedString = string.Empty;
	}

	public void UninitLevel()
	{
		// Stopping the coroutines first keeps a replay or scale from running on the cleared board.
		StopAnimations();
		foreach (var b in blocks) {
			Destroy(b.gameObject);
		}
		ClearRows();
		blocks = new CharBlock[0];
		slots = new Text[0][];
		levelInfo = null;
		// With map null, GetChar returns NULL_CHAR and acceptsInput is false.
		map = null;
	}

	public void InitCharBlocks()
	{
		foreach (var b in blocks) {
			Destroy(b.gameObject);
		}
		Vector2 real, off;
		// Sizes come from the occupied part only, so empty border rows and columns take no space.
		CalcRealMapSize(startMap, out real, out off);
		bool honey = levelInfo.arrayType == CharArrayType.Honeycomb;
		float aspect = honey ? CharLayoutUtil.CalcHoneycombAspectRatio(real, new Vector2(0.05f, 0.05f)) : real.x / real.y;
		// Example, square map: an occupied part 4 wide and 2 high gives aspect 2, above 900 / 900
		// = 1, so axis 1 and the width fills: cell side (900 - 3 * 12) / 4 = 216.
		int axis = aspect > m_Bounds.x / m_Bounds.y ? 1 : 2;
		Vector2 cell = honey ? CharLayoutUtil.CalcHoneycombCellSize(axis, real, m_Bounds, m_Spacing)
			: CharLayoutUtil.CalcSquareCellSize(axis, real, m_Bounds, m_Spacing);
		// Letters take 60% of the cell height.
		fontSize = (int)(cell.y * 0.6f);
		var rects = new RectTransform[n * n];
		blocks = new CharBlock[n * n];
		// A block is made for every cell, empty or not; CharBlock.Set hides the empty ones, and
		// falling letters simply show in other blocks.
		for (int i = 0; i < n * n; i++) {
			var go = new GameObject("Char" + i / n + "_" + i % n);
			go.transform.SetParent(blockRoot, false);
			// Blocks start at zero scale, invisible until PlayCharEnterAnim grows them.
			go.transform.localScale = Vector3.zero;
			blocks[i] = go.AddComponent<CharBlock>();
			blocks[i].core = this;
			blocks[i].index = i;
			rects[i] = go.transform as RectTransform;
		}
		// The occupied part is centred as LevelThumbnailCreater centres it.
		float sy = -off.y * (cell.y + m_Spacing.y) / 2;
		// sy moves by half a row step per unit of off.y, its minus sign bringing the occupied
		// centre onto the container centre (off.y 2 gives one row down); the honeycomb x shift
		// uses the same three-quarter column step as LayoutHoneycomb.
		if (honey) {
			CharLayoutUtil.LayoutHoneycomb(blockRoot, rects, n, cell, m_Spacing,
				new Vector2(-off.x * (cell.x + m_Spacing.x / CharLayoutUtil.COS_30) * 0.75f / 2, sy));
		} else {
			CharLayoutUtil.LayoutSquare(blockRoot, rects, n, cell, m_Spacing, new Vector2(-off.x * (cell.x + m_Spacing.x) / 2, sy));
		}
		// Applies the current letters, hides empty cells and sets the font size.
		RefreshBlocks();
	}

	public void InitAnswer()
	{
		ClearRows();
		slots = new Text[words.Length][];
		for (int w = 0; w < words.Length; w++) {
			var row = NewChild("Word" + w, answerRoot);
			rows.Add(row.gameObject);
			// Rows stack downward 90 units apart; slots sit 80 apart centred on the row, so a
			// 3-letter word puts them at -80, 0 and 80.
			row.anchoredPosition = new Vector2(0, -w * 90);
			slots[w] = new Text[words[w].Length];
			for (int j = 0; j < words[w].Length; j++) {
				var slot = NewChild("Slot" + j, row);
				slot.anchoredPosition = new Vector2((j - (words[w].Length - 1) / 2f) * 80, 0);
				slots[w][j] = slot.gameObject.AddComponent<Text>();
			}
		}
		RefreshAnswer();
	}

	void ClearRows()
	{
		foreach (var row in rows) {
			Destroy(row);
		}
		rows.Clear();
	}

	public char GetChar(int row, int col)
	{
		// Returns NULL_CHAR before InitLevel and after UninitLevel.
		return map == null ? LevelInfo.NULL_CHAR : map[row, col];
	}

	public GameObject GetCharBlock(int row, int col)
	{
		int i = row * n + col;
		// Null when the index lies past the blocks, as before InitCharBlocks while blocks is
		// empty.
		return i < blocks.Length ? blocks[i].gameObject : null;
	}

	// One string a word: its letters where found or revealed, '_' elsewhere.
	public string[] GetAnswerSlots()
	{
		var res = new string[words.Length];
		// k is the offset of word w's first letter in the flat revealed array; with words CAT and
		// DOG, DOG's O is revealed[4].
		for (int w = 0, k = 0; w < words.Length; k += words[w].Length, w++) {
			var cs = words[w].ToCharArray();
			for (int j = 0; j < cs.Length; j++) {
				// A found word shows whole; otherwise only its revealed letters show.
				if (!found[w] && !levelRecord.revealed[k + j]) {
					cs[j] = '_';
				}
			}
			res[w] = new string(cs);
		}
		return res;
	}

	void RefreshAnswer()
	{
		var answers = GetAnswerSlots();
		for (int w = 0; w < slots.Length; w++) {
			for (int j = 0; j < slots[w].Length; j++) {
				// '_' is shown as an empty slot.
				slots[w][j].text = answers[w][j] == '_' ? string.Empty : answers[w][j].ToString();
			}
		}
	}

	void RefreshBlocks()
	{
		for (int i = 0; i < blocks.Length; i++) {
			// Cells on the path get the pressed colour; Set hides NULL_CHAR cells, so taken cells
			// and cells letters fell out of disappear.
			blocks[i].Set(map[i / n, i % n], path.Contains(i), fontSize);
		}
	}

	void SetPath(IEnumerable<int> cells)
	{
		path.Clear();
		path.AddRange(cells);
		var cs = new char[path.Count];
		for (int i = 0; i < cs.Length; i++) {
			// Read from the current map, so pressedString follows the letters now in those cells.
			cs[i] = map[path[i] / n, path[i] % n];
		}
		pressedString = new string(cs);
		RefreshBlocks();
		if (onPressedStrChanged != null) {
			onPressedStrChanged();
		}
	}

	bool acceptsInput {
		// No input before blocks exist, during a solve, during a scale animation, or once every
		// word is found.
		get { return map != null && blocks.Length > 0 && !solving && animCo == null && !IsAllWordRight(); }
	}

	internal void OnBlockDown(int i)
	{
		if (!acceptsInput || map[i / n, i % n] == LevelInfo.NULL_CHAR) {
			return;
		}
		// A press cancels a running hint replay; a solve replay cannot be cut, since acceptsInput
		// is false while solving.
		StopPlay();
		pressing = true;
		SetPath(new[] { i });
	}

	internal void OnBlockEnter(int i)
	{
		// Re-entering the path's last cell does nothing; pressing is set only together with a
		// one-cell path, so the path is never empty here.
		if (!pressing || !acceptsInput || map[i / n, i % n] == LevelInfo.NULL_CHAR || i == path[path.Count - 1]) {
			return;
		}
		var cells = new List<int>(path);
		// Backtracking: entering the cell before the last drops the last, so path 0, 1, 2 and
		// entering 1 leaves 0, 1.
		if (cells.Count > 1 && cells[cells.Count - 2] == i) {
			cells.RemoveAt(cells.Count - 1);
		} else if (cells.Contains(i)) {
			return;
		} else if (!IsNeighbour(cells[cells.Count - 1], i)) {
			if (onOverstep != null) {
				onOverstep();
			}
			return;
		} else {
			cells.Add(i);
		}
		SetPath(cells);
	}

	internal void OnBlockUp()
	{
		// Every release of a valid press counts as a try, matched or not; pressing is cleared even
		// when input is refused.
		if (pressing && acceptsInput) {
			levelTracker.trySwipeCount++;
			Release();
		}
		pressing = false;
	}

	// Ends the path: a word not yet found that it spells is taken off the map.
	void Release()
	{
		string s = pressedString;
		// The cells are copied before the path is cleared because Take needs them; clearing first
		// removes the highlight whether or not a word matches.
		var cells = path.ToArray();
		SetPath(new int[0]);
		for (int w = 0; w < words.Length; w++) {
			// Only the first matching word not yet found is taken, so a word listed twice needs
			// two swipes.
			if (!found[w] && words[w] == s) {
				Take(map, cells);
				found[w] = true;
				RefreshBlocks();
				RefreshAnswer();
				if (IsAllWordRight()) {
					// The record is marked solved and saved only when the last word is found.
					levelRecord.isSolved = true;
					SaveRecord();
				}
				if (onWordRight != null) {
					onWordRight(w);
				}
				// The stuck search runs on the board this word left and is skipped while a solve
				// replays its plan.
				if (!solving && !IsAllWordRight() && FindPlan(map, found, new HashSet<string>()) == null && onStuck != null) {
					onStuck();
				}
				return;
			}
		}
	}

	// Square maps: eight neighbours. Honeycomb maps: the cells above and below, and in the columns
	// beside, the same row and the row above for an even column, the row below for an odd one
	// (odd columns sit half a row lower, see CharLayoutUtil.LayoutHoneycomb).
	bool IsNeighbour(int a, int b)
	{
		int dr = b / n - a / n, dc = b % n - a % n;
		if (a == b || Mathf.Abs(dr) > 1 || Mathf.Abs(dc) > 1) {
			return false;
		}
		// Square maps accept any of the eight cells around; honeycomb accepts straight up and down
		// at once.
		if (levelInfo.arrayType != CharArrayType.Honeycomb || dc == 0) {
			return true;
		}
		// Example, honeycomb with n 5: from row 2 column 2 (even), row 1 column 3 has dr -1 and is
		// a neighbour, row 3 column 3 has dr 1 and is not.
		return a % n % 2 == 0 ? dr <= 0 : dr >= 0;
	}

	// Takes the cells off and lets the letters above fall in their columns.
	void Take(char[,] m, int[] cells)
	{
		foreach (int c in cells) {
			m[c / n, c % n] = LevelInfo.NULL_CHAR;
		}
		for (int c = 0; c < n; c++) {
			// w is the next row to fill from the bottom; each letter met going up moves to it, so
			// a column of four reading top to bottom A, empty, B, empty ends as empty, empty, A,
			// B.
			for (int r = n - 1, w = n - 1; r >= 0; r--) {
				char ch = m[r, c];
				if (ch != LevelInfo.NULL_CHAR) {
					// The cell is cleared before the write, so a letter that stays in place, with
					// r equal to w, is kept.
					m[r, c] = LevelInfo.NULL_CHAR;
					m[w--, c] = ch;
				}
			}
		}
	}

	// An order and paths that take every word not yet found; null when there is none.
	// Each step is the word's index followed by its cells.
	List<int[]> FindPlan(char[,] m, bool[] done, HashSet<string> dead)
	{
		// The key joins the flattened board and one bit a word, so a board with the same words
		// left is searched once; dead holds keys proven to have no plan.
		string key = new string(Flatten(m)) + string.Concat(Array.ConvertAll(done, d => d ? "1" : "0"));
		if (dead.Contains(key)) {
			return null;
		}
		bool left = false;
		for (int w = 0; w < words.Length; w++) {
			if (done[w]) {
				continue;
			}
			left = true;
			// Words go in index order and their paths in FindPaths order, and the first plan that
			// completes is returned.
			foreach (var p in FindPaths(m, words[w])) {
				var m2 = (char[,])m.Clone();
				Take(m2, p);
				// done is shared down the recursion and restored after each try, so the caller's
				// array, such as found, is unchanged on return.
				done[w] = true;
				var rest = FindPlan(m2, done, dead);
				done[w] = false;
				if (rest != null) {
					var step = new int[p.Length + 1];
					step[0] = w;
					p.CopyTo(step, 1);
					// Each level prepends its step, so the list runs from the first word to take
					// to the last.
					rest.Insert(0, step);
					return rest;
				}
			}
		}
		if (!left) {
			// No words left: an empty plan, which counts as success.
			return new List<int[]>();
		}
		// Every word and path failed from this state, so it is remembered as dead.
		dead.Add(key);
		return null;
	}

	char[] Flatten(char[,] m)
	{
		var cs = new char[n * n];
		for (int i = 0; i < cs.Length; i++) {
			cs[i] = m[i / n, i % n];
		}
		return cs;
	}

	List<int[]> FindPaths(char[,] m, string word)
	{
		var res = new List<int[]>();
		var p = new List<int>();
		// A path may start at any cell; Walk rejects those whose letter does not match.
		for (int i = 0; i < n * n; i++) {
			Walk(m, word, i, p, res);
		}
		return res;
	}

	void Walk(char[,] m, string word, int cell, List<int> p, List<int[]> res)
	{
		// A cell is accepted when it holds the word's next letter, is not on the path yet and
		// touches the path's last cell.
		if (m[cell / n, cell % n] != word[p.Count] || p.Contains(cell) || (p.Count > 0 && !IsNeighbour(p[p.Count - 1], cell))) {
			return;
		}
		p.Add(cell);
		if (p.Count == word.Length) {
			res.Add(p.ToArray());
		} else {
			// Every cell is tried as the next one and IsNeighbour filters them, so each step costs
			// n*n calls.
			for (int i = 0; i < n * n; i++) {
				Walk(m, word, i, p, res);
			}
		}
		// Backtracks so p can be reused for the other branches.
		p.RemoveAt(p.Count - 1);
	}

	public bool IsAllWordRight()
	{
		// False before InitLevel, when found is null; a level with no words counts as all right.
		return found != null && Array.TrueForAll(found, f => f);
	}

	// The first letter not revealed of the words not yet found, as an index into record.revealed.
	int NextHintLetter()
	{
		// Found words are skipped; with CAT found and DOG's D revealed, the result is 4, DOG's O.
		for (int w = 0, k = 0; w < words.Length; k += words[w].Length, w++) {
			for (int j = 0; j < words[w].Length; j++) {
				if (!found[w] && !levelRecord.revealed[k + j]) {
					return k + j;
				}
			}
		}
		return -1;
	}

	public bool CanUseHint()
	{
		return NextHintLetter() >= 0;
	}

	// Reveals the next letter (the level is hint-solved only by the solution, which is then free).
	public bool UseHint(bool save)
	{
		// Returns false once every letter of the remaining words is revealed; with save false the
		// reveal stays only in levelRecord until the next SaveRecord.
		int k = NextHintLetter();
		if (k < 0) {
			return false;
		}
		levelRecord.revealed[k] = true;
		RefreshAnswer();
		if (save) {
			SaveRecord();
		}
		return true;
	}

	public bool IsHintSolved()
	{
		return levelRecord.isHintSolved;
	}

	void SaveRecord()
	{
		if (onRecordChanged != null) {
			onRecordChanged(levelRecord);
		}
	}

	// Reveals every letter and plays the remaining words; from the start of the level when the
	// map is stuck.
	public void SolveLevel()
	{
		// Ignored during a solve or once all words are found.
		if (solving || IsAllWordRight()) {
			return;
		}
		StopAnimations();
		// All letters are revealed and the record is marked hint-solved and saved before the
		// replay starts.
		for (int i = 0; i < levelRecord.revealed.Length; i++) {
			levelRecord.revealed[i] = true;
		}
		levelRecord.isHintSolved = true;
		SaveRecord();
		var plan = FindPlan(map, found, new HashSet<string>());
		// When the current board has no plan, the level restarts from startMap, keeping the
		// revealed letters, and is searched again.
		if (plan == null) {
			Restart();
			plan = FindPlan(map, found, new HashSet<string>());
		}
		RefreshAnswer();
		// solving holds off input and Reset until PlaySteps ends, and skips the stuck check in
		// Release.
		solving = true;
		// With take true each step's path is released, so Release finds the word and takes it off.
		playCo = StartCoroutine(PlaySteps(plan, true));
	}

	// Shows the first word's path letter by letter, then clears it.
	public void StartSimulatePlay()
	{
		// Only the first step is shown and nothing is taken; solving stays false, so a press stops
		// the replay.
		var plan = FindPlan(map, found, new HashSet<string>());
		if (plan != null && plan.Count > 0) {
			StopPlay();
			playCo = StartCoroutine(PlaySteps(plan.GetRange(0, 1), false));
		}
	}

	IEnumerator PlaySteps(List<int[]> steps, bool take)
	{
		foreach (var step in steps) {
			// step[0] is the word index, so cells start at 1; the path grows one cell each
			// m_StepTime.
			for (int i = 1; i < step.Length; i++) {
				var cells = new List<int>(path);
				cells.Add(step[i]);
				SetPath(cells);
				yield return new WaitForSeconds(m_StepTime);
			}
			if (take) {
				Release();
			} else {
				yield return new WaitForSeconds(m_StepTime * 2);
				SetPath(new int[0]);
			}
			// A pause of one step time follows every word.
			yield return new WaitForSeconds(m_StepTime);
		}
		// Clearing both here lets input resume once the last word has played.
		playCo = null;
		solving = false;
	}

	void StopPlay()
	{
		if (playCo != null) {
			StopCoroutine(playCo);
			playCo = null;
		}
		// solving is cleared even when no replay was running.
		solving = false;
	}

	void Restart()
	{
		// Back to the starting board with no word found; the revealed letters in levelRecord stay.
		map = (char[,])startMap.Clone();
		found = new bool[words.Length];
		SetPath(new int[0]);
		RefreshAnswer();
	}

	// The map as the level began; revealed letters stay.
	public void Reset(Action callback)
	{
		// Ignored while a solve plays; blocks scale out, the board restarts while hidden, then
		// blocks scale back in and callback runs after that.
		if (solving) {
			return;
		}
		StopAnimations();
		PlayCharExitAnim(() => {
			Restart();
			PlayCharEnterAnim(callback, 0);
		});
	}

	public float GetCharEnterDuration()
	{
		return m_EnterDuration;
	}

	public void PlayCharEnterAnim(Action callback, float delay)
	{
		StopScale();
		animCo = StartCoroutine(Scale(0, 1, m_EnterDuration, delay, callback));
	}

	public void PlayCharExitAnim(Action callback)
	{
		StopScale();
		animCo = StartCoroutine(Scale(1, 0, m_EnterDuration / 2, 0, callback));
	}

	IEnumerator Scale(float from, float to, float time, float delay, Action callback)
	{
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		// t advances by frame time and the loop ends at or past time, then the final scale is set
		// exactly; with time 0 the loop is skipped.
		for (float t = 0; t < time; t += Time.deltaTime) {
			SetScale(Mathf.Lerp(from, to, t / time));
			yield return null;
		}
		SetScale(to);
		// Cleared before the callback, so animating turns false and input is accepted again, and a
		// callback that starts a new scale, as Reset's does, sets animCo afresh.
		animCo = null;
		if (callback != null) {
			callback();
		}
	}

	void SetScale(float s)
	{
		foreach (var b in blocks) {
			b.transform.localScale = new Vector3(s, s, 1);
		}
	}

	void StopScale()
	{
		if (animCo != null) {
			StopCoroutine(animCo);
			animCo = null;
		}
	}

	public void StopAnimations()
	{
		StopScale();
		StopPlay();
		// Full scale again, so an interrupted enter or exit animation never leaves blocks hidden
		// or half size.
		SetScale(1);
		pressing = false;
		// onPressedStrChanged is raised only when a path was shown.
		if (path.Count > 0) {
			SetPath(new int[0]);
		}
	}
}
