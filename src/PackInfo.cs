using SimpleJSON;
using UnityEngine;

// A pack of main levels: levels firstLevel .. firstLevel + levelCount - 1; size.x is the map width.
public class PackInfo
{
	public string title;
	public Vector2 size;
	public int levelCount;
	public int score;
	public int firstLevel;
	public JSONNode titles; // {tag: title}
}
