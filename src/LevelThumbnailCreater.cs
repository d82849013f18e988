/*
 * Renders a level's letter grid into a sprite. Each request is queued, and one coroutine at a time
 * lays out pooled letter blocks inside a container, captures that container through
 * ScreenshotCapturer, and hands the sprite to the waiting callbacks. Sprites are cached by the
 * level's queue string, and a null entry marks a render still in progress, so repeat requests join
 * it instead of queueing again. Layout and block style come from serialized named entries, each
 * split into segments chosen by the map's real size. Finishing one capture starts the next item,
 * so the queue drains in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelThumbnailCreater : MonoBehaviour {

	/// <summary>
	/// Per-size override whose mapSize is read by ParseMapSize in "x-y" form, such as "5-3".
	/// </summary>
	[Serializable]
	public class ArrayLayoutSegment : CoreController.IParamSegment {
		[SerializeField]
		private string m_MapSize;
		public string mapSize { get { return m_MapSize; } }

		public Vector2 spacing;
		public GameObject staticGrid;
	}

	/// <summary>
	/// Matched case-insensitively against a CharArrayType name. aspectRatio and cellSize are not
	/// serialized and are overwritten by CreateNext for each thumbnail.
	/// </summary>
	[Serializable]
	public class ArrayLayout : CoreController.INamedParam{
		[SerializeField]
		private string m_Name = "square";
		public string name { get { return m_Name; } }

		public Vector2 bounds = new Vector2(205, 205);
		public ArrayLayoutSegment[] segments = new ArrayLayoutSegment[0];
		public RectOffset padding;

		[NonSerialized]
		public float aspectRatio;
		[NonSerialized]
		public Vector2 cellSize;

		/// <summary>
		/// Returns 1 when the content is wider than the padded bounds, otherwise 2, and segment
		/// lookup then matches on width or on height. With bounds 205x205 and zero padding the
		/// bounds ratio is 1, so a map 5 wide and 3 high (ratio 1.67) gives 1. aspectRatio must be
		/// set before this is read.
		/// </summary>
		public int refAxis {
			get {
                if (aspectRatio > (bounds.x - padding.left - padding.right) / (bounds.y - padding.top - padding.bottom)) {
					return 1;
				} else {
					return 2;
				}
			}
		}
	}

	[Serializable]
	public class CharBlockStyleSegment : CoreController.IParamSegment {
		[SerializeField]
		private string m_MapSize;
		public string mapSize { get { return m_MapSize; } }

		public Sprite sprite;
		public int fontSize;
	}

	/// <summary>
	/// Matched by CharBlockType name. CreateNext sets currSegment before it styles any block.
	/// </summary>
	[Serializable]
	public class CharBlockStyle : CoreController.INamedParam {
		[SerializeField]
		private string m_Name = "square";
		public string name { get { return m_Name; } }

		public Color textColor = Color.black;
		public CharBlockStyleSegment[] segments;

		[NonSerialized]
		public CharBlockStyleSegment currSegment;
	}

	[SerializeField]
	private GameObject m_BlockPrefab;
	[SerializeField]
	private GameObject m_BlockHexaPrefab;
	[SerializeField]
	private RectTransform m_BlockContainer;
	[SerializeField]
	private RectTransform m_PoolContainer;

	private static LevelThumbnailCreater _instance;
	/// <summary>
	/// Both arrays must hold at least one entry, because lookups fall back to index 0 when no name
	/// matches.
	/// </summary>
	[Tooltip("字母块阵列布局参数")]
	[SerializeField]
	private ArrayLayout[] m_ArrayLayouts = new ArrayLayout[0];
	[Tooltip("字母块样式")]
	[SerializeField]
	private CharBlockStyle[] m_CharBlockStyles = new CharBlockStyle[0];

	/// <summary>
	/// Idle blocks, reused last-in first-out by FetchCharBlock.
	/// </summary>
	private List<ThumbnailCharBlock> blockCacheList = new List<ThumbnailCharBlock>();
	/// <summary>
	/// Keyed by the level's queue string. A null value means that sprite is still being rendered.
	/// </summary>
	private Dictionary<string, Sprite> cachedDict = new Dictionary<string, Sprite>();

	/// <summary>
	/// Pending requests. Index 0 is the item CreateNext is currently building.
	/// </summary>
	private List<ThumbnailItem> thumbnailQueue = new List<ThumbnailItem>();

	/// <summary>
	/// Splits on '-'. "5-3" gives (5,3). "5" gives (5,-1) because y is never assigned. A part that
	/// fails to parse becomes 0, since TryParse writes 0 on failure.
	/// </summary>
	Vector2 ParseMapSize(string str) {
		var axes = str.Split('-');
		int x = -1, y = -1;
		if (axes.Length > 0) {
			int.TryParse(axes[0], out x);
		}
		if (axes.Length > 1) {
			int.TryParse(axes[1], out y);
		}
		return new Vector2(x, y);
	}

    /// <summary>
    /// Takes the first segment whose parsed size equals msize exactly. Failing that, it takes the
    /// first whose width (axis 1) or height (axis 2) matches; otherwise it returns null. For
    /// segments "5-5" and "6-4", msize (6,3) with axis 1 has no exact match and picks "6-4".
    /// </summary>
    CoreController.IParamSegment GetParamSegment(CoreController.IParamSegment[] segments, Vector2 msize, int axis) {
        CoreController.IParamSegment segment = null;
        for (var i = 0; i < segments.Length; i++) {
            var seg = segments[i];
            Vector2 segSize = ParseMapSize(seg.mapSize);
            if (segSize.x == msize.x && segSize.y == msize.y) {
                segment = seg;
                break;
            }
        }
        if (segment != null) {
            return segment;
        }
        for (var i = 0; i < segments.Length; i++) {
            var seg = segments[i];
            Vector2 segSize = ParseMapSize(seg.mapSize);
            if (axis == 1) {
                if (msize.x == segSize.x) {
                    segment = seg;
                    break;
                }
            } else if (axis == 2) {
                if (msize.y == segSize.y) {
                    segment = seg;
                    break;
                }
            }
        }
        return segment;
    }

    /// <summary>
    /// Case-insensitive name match that returns the first hit, or null.
    /// </summary>
    CoreController.INamedParam GetNamedParam(CoreController.INamedParam[] namedParams, string name) {
        for (var i = 0; i < namedParams.Length; i++) {
            if (namedParams[i].name.ToLower() == name.ToLower()) {
                return namedParams[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Looks the layout up by the enum's name and falls back to the first layout.
    /// </summary>
    ArrayLayout GetArrayLayout(CharArrayType arrtype) {
        var alayout = GetNamedParam(m_ArrayLayouts, arrtype.ToString()) as ArrayLayout;
        if (alayout == null) {
            alayout = m_ArrayLayouts[0];
        }
        return alayout;
    }

    CharBlockStyle GetCharBlockStyle(CharBlockType blocktype) {
        var style = GetNamedParam(m_CharBlockStyles, blocktype.ToString()) as CharBlockStyle;
        if (style == null) {
            style = m_CharBlockStyles[0];
        }
        return style;
    }

    /// <summary>
    /// Falls back to the layout's first segment, so segments must not be empty.
    /// </summary>
    ArrayLayoutSegment GetArrayLayoutSegment(CharArrayType arrtype, Vector2 msize, int axis) {
        var alayout = GetArrayLayout(arrtype);
        var segment = GetParamSegment(alayout.segments, msize, axis) as ArrayLayoutSegment;
        if (segment == null) {
            segment = alayout.segments[0];
        }
        return segment;
    }

    /// <summary>
    /// When the matched segment has no sprite, the first segment's sprite is written into it, and
    /// that change stays for later lookups. holder[0] is read before the match is checked, so
    /// segments must be non-empty even when an exact match exists.
    /// </summary>
    CharBlockStyleSegment GetCharBlockStyleSegment(CharBlockType blocktype, Vector2 msize, int axis) {
        var style = GetCharBlockStyle(blocktype);
        var holder = style.segments;
        var segment = GetParamSegment(holder, msize, axis) as CharBlockStyleSegment;
        var first = holder[0];
        if (segment == null) {
            segment = first;
        } else {
            if (segment.sprite == null) {
                segment.sprite = first.sprite;
            }
        }
        return segment;
    }

	/// <summary>
	/// Serves a cached sprite at once. If the same level is already pending, the callback is added
	/// to that queued item.
	/// </summary>
	public void FetchThumbnail(LevelInfo levelInfo, bool cache = true, Action<Sprite> callback = null) {
        if (cachedDict.ContainsKey(levelInfo.queue)) {
            if (cachedDict[levelInfo.queue] != null) {
                if (callback != null) {
                    callback(cachedDict[levelInfo.queue]);
                }
            } else {
                GetThumbnailItem(levelInfo.queue).callback += callback;
            }
            return;
        }
		var thumbItem = new ThumbnailItem(levelInfo, cache);
		thumbItem.callback += callback;
		thumbnailQueue.Add(thumbItem);	// 添加到 截图队列
        // Only cached requests leave a placeholder, so uncached duplicates are rendered again.
        if (cache) {
            cachedDict.Add(levelInfo.queue, null);
        }

		// Starts the coroutine only when the queue was empty. Otherwise the running chain in
		// CreateNext reaches this item later.
		if (thumbnailQueue.Count == 1) {
			StartCoroutine(CreateNext());
		}
	}

    ThumbnailItem GetThumbnailItem(string queue) {
        ThumbnailItem thumbItem = null;
        for (int i = 0; i < thumbnailQueue.Count; i++) {
            if (thumbnailQueue[i].levelInfo.queue == queue) {
                thumbItem = thumbnailQueue[i];
                break;
            }
        }
        return thumbItem;
    }

    /// <summary>
    /// Pops a pooled block, or instantiates m_BlockPrefab when the pool is empty. Callers must set
    /// the parent and transform.
    /// </summary>
    ThumbnailCharBlock FetchCharBlock(CharBlockType blockType = CharBlockType.Square) {
        ThumbnailCharBlock charBlock = null;
        if (blockCacheList.Count > 0) {
            charBlock = blockCacheList[blockCacheList.Count - 1];
            blockCacheList.RemoveAt(blockCacheList.Count - 1);
        } else {
            var cbObject = Instantiate<GameObject>(m_BlockPrefab);
            cbObject.name = "Char";
            cbObject.transform.localScale = Vector2.one;
            return cbObject.GetComponent<ThumbnailCharBlock>();
        }
        return charBlock;
    }

    /// <summary>
    /// Reparents the block out of m_BlockContainer so the next capture does not include it.
    /// </summary>
    void BackCharBlock(ThumbnailCharBlock block) {
        block.transform.SetParent(m_PoolContainer.transform);
        blockCacheList.Add(block);
    }

    /// <summary>
    /// Builds the thumbnail for the head of the queue. The capture callback removes that item and
    /// starts the next one.
    /// </summary>
    IEnumerator CreateNext() {
		yield return null;

        var item = thumbnailQueue[0];
        var levelInfo = item.levelInfo;
        var mapSize = levelInfo.mapSize;    // 地图大小

        var blockType = levelInfo.arrayType == CharArrayType.Honeycomb ? CharBlockType.Hexagon : CharBlockType.Square;
        var arrLayout = GetArrayLayout(levelInfo.arrayType);
        var style = GetCharBlockStyle(blockType);
        // Fills the grid row by row from the queue string, so the string needs at least mapSize²
        // characters.
        var map = new char[mapSize, mapSize];
        for (var i = 0; i < mapSize; i++) {
            for (var j = 0; j < mapSize; j++) {
                map[i, j] = levelInfo.queue[i * mapSize + j];
            }
        }
        Vector2 realMapSize, mapOffset;
        CoreController.CalcRealMapSize(map, out realMapSize, out mapOffset);
        // The cell size is computed for a square grid of the larger real dimension, so both axes
        // share one cell size.
        int maxSize = (int)Mathf.Max(realMapSize.x, realMapSize.y);

        if (levelInfo.arrayType == CharArrayType.Honeycomb) {
            arrLayout.aspectRatio = CharLayoutUtil.CalcHoneycombAspectRatio(realMapSize, new Vector2(0.05f, 0.05f));
        } else {
            arrLayout.aspectRatio = realMapSize.x / realMapSize.y;
        }
        // aspectRatio must already be set, because refAxis reads it.
        var segment = GetArrayLayoutSegment(levelInfo.arrayType, realMapSize, arrLayout.refAxis);
        style.currSegment = GetCharBlockStyleSegment(blockType, realMapSize, arrLayout.refAxis);
        if (levelInfo.arrayType == CharArrayType.Honeycomb) {
            arrLayout.cellSize = CharLayoutUtil.CalcHoneycombCellSize(arrLayout.refAxis, new Vector2(maxSize, maxSize), arrLayout.bounds, segment.spacing);
        } else {
            arrLayout.cellSize = CharLayoutUtil.CalcSquareCellSize(arrLayout.refAxis, new Vector2(maxSize, maxSize), arrLayout.bounds, segment.spacing);
        }

        // 生成每个方块
        var transList = new List<RectTransform>();
		var blockList = new List<ThumbnailCharBlock> ();
        var len = mapSize * mapSize;
        // Creates a block for every cell, including hold and null characters, which SetText hides.
        // This keeps list indexes aligned with grid positions.
        for (var i = 0; i < len; i++) {
            var charBlock = FetchCharBlock(CharBlockType.Square);
            charBlock.transform.SetParent(m_BlockContainer);
            charBlock.transform.localScale = Vector3.one;
            charBlock.transform.localPosition = Vector3.zero;
            charBlock.SetFontSize(style.currSegment.fontSize);
            charBlock.SetImg(style.currSegment.sprite, arrLayout.cellSize);
            charBlock.SetText(levelInfo.queue[i]);
            transList.Add(charBlock.transform as RectTransform);
			blockList.Add(charBlock);
        }

		// Shifts the layout by half of mapOffset in cell steps. mapOffset.y = 2, cell height 40
		// and spacing 4 give offset.y = -2 * 44 / 2 = -44.
		Vector2 offset = new Vector2(0, -mapOffset.y * (arrLayout.cellSize.y + segment.spacing.y) / 2);
        if (levelInfo.arrayType == CharArrayType.Honeycomb) {
            // Honeycomb columns advance by three quarters of a cell, with horizontal spacing
            // divided by COS_30.
            offset.x = -mapOffset.x * (arrLayout.cellSize.x + segment.spacing.x / CharLayoutUtil.COS_30) * 0.75f / 2;
            CharLayoutUtil.LayoutHoneycomb(m_BlockContainer.transform as RectTransform, transList.ToArray(), mapSize, arrLayout.cellSize, segment.spacing, offset);
        } else if (levelInfo.arrayType == CharArrayType.Square) {
            offset.x = -mapOffset.x * (arrLayout.cellSize.x + segment.spacing.x) / 2;
            CharLayoutUtil.LayoutSquare(m_BlockContainer.transform as RectTransform, transList.ToArray(), mapSize, arrLayout.cellSize, segment.spacing, offset);
        }

		// Makes a sprite with a centered pivot at 100 pixels per unit, stores it if the item is
		// cached, notifies the callbacks, and returns the blocks to the pool.
		ScreenshotCapturer.instance.CaptureGameObject(m_BlockContainer.gameObject, arrLayout.bounds, false, (texture) => {
			var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
            if (item.cache) {
                cachedDict[item.levelInfo.queue] = sprite;
            }
			if(item.callback != null)
			{
				item.callback(sprite);
			}
            item.callback = null;

			for (var i = 0; i < blockList.Count; i++) {
				BackCharBlock(blockList[i]);
			}

			// The head is removed before Count is checked, so the next coroutine starts on the
			// following item.
			thumbnailQueue.RemoveAt(0);
            if (thumbnailQueue.Count > 0) {
                StartCoroutine(CreateNext());
            }
		});
    }

    private class ThumbnailItem
    {
		public LevelInfo levelInfo;
		public bool cache;
		public Action<Sprite> callback;

		/// <summary>
		/// callback is a multicast delegate, so later duplicate requests append to it.
		/// </summary>
		public ThumbnailItem(LevelInfo levelInfo = null, bool cache = true)
		{
			this.levelInfo = levelInfo;
			this.cache = cache;
		}
    }

    /// <summary>
    /// Also drops pending placeholders, so a request made during a running render queues a second
    /// render.
    /// </summary>
    public void ClearCache()
    {
        cachedDict.Clear();
    }

    /// <summary>
    /// Searches the scene while the field is null, so it returns null when no instance exists.
    /// </summary>
    public static LevelThumbnailCreater instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<LevelThumbnailCreater>();
            }
            return _instance;
        }
    }

	[ContextMenu("Init Level Grids")]
	public void CreateLevelGrids()
	{
	}
}
