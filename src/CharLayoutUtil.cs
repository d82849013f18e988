using UnityEngine;

// Cell sizes and positions of a letter map. Honeycomb cells are flat-topped hexagons: a column
// steps 3/4 of a cell to the side, and odd columns sit half a row lower than even ones.
public static class CharLayoutUtil {
	public const float COS_30 = 0.8660254f;

	// refAxis 1: the width fills bounds.x; 2: the height fills bounds.y. Cells are square.
	public static Vector2 CalcSquareCellSize(int refAxis, Vector2 mapSize, Vector2 bounds, Vector2 spacing) {
		float s = refAxis == 1 ? (bounds.x - (mapSize.x - 1) * spacing.x) / mapSize.x
			: (bounds.y - (mapSize.y - 1) * spacing.y) / mapSize.y;
		return new Vector2(s, s);
	}

	public static Vector2 CalcHoneycombCellSize(int refAxis, Vector2 mapSize, Vector2 bounds, Vector2 spacing) {
		float w;
		if (refAxis == 1) {
			w = (bounds.x - (mapSize.x - 1) * 0.75f * spacing.x / COS_30) / ((mapSize.x - 1) * 0.75f + 1);
		} else {
			float rows = mapSize.y + (mapSize.x > 1 ? 0.5f : 0);
			w = (bounds.y - (rows - 1) * spacing.y) / rows / COS_30;
		}
		return new Vector2(w, w * COS_30);
	}

	// Width over height of a honeycomb of mapSize columns and rows, for a cell 1 wide.
	public static float CalcHoneycombAspectRatio(Vector2 mapSize, Vector2 spacing) {
		float width = (mapSize.x - 1) * 0.75f * (1 + spacing.x / COS_30) + 1;
		float rows = mapSize.y + (mapSize.x > 1 ? 0.5f : 0);
		return width / (rows * (COS_30 + spacing.y) - spacing.y);
	}

	// items are row-major cells of a mapSize x mapSize map, centred on the container, moved by offset.
	public static void LayoutSquare(RectTransform container, RectTransform[] items, int mapSize, Vector2 cellSize, Vector2 spacing, Vector2 offset) {
		float m = (mapSize - 1) / 2f;
		for (int i = 0; i < items.Length; i++) {
			Place(container, items[i], cellSize, offset + new Vector2((i % mapSize - m) * (cellSize.x + spacing.x),
				(m - i / mapSize) * (cellSize.y + spacing.y)));
		}
	}

	public static void LayoutHoneycomb(RectTransform container, RectTransform[] items, int mapSize, Vector2 cellSize, Vector2 spacing, Vector2 offset) {
		float m = (mapSize - 1) / 2f, sx = (cellSize.x + spacing.x / COS_30) * 0.75f, sy = cellSize.y + spacing.y;
		float dy = mapSize > 1 ? sy / 4 : 0;
		for (int i = 0; i < items.Length; i++) {
			int c = i % mapSize;
			Place(container, items[i], cellSize, offset + new Vector2((c - m) * sx, (m - i / mapSize) * sy - c % 2 * sy / 2 + dy));
		}
	}

	static void Place(RectTransform container, RectTransform item, Vector2 size, Vector2 pos) {
		if (item.parent != container) {
			item.SetParent(container, false);
		}
		item.sizeDelta = size;
		item.anchoredPosition = pos;
	}
}
