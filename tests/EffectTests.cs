/*
 * Checks the UI effects: the screen slide on back, the fading home bubbles, the win ring's fill, a
 * sector mesh, paint columns and a looping rotation. Some tests play the game through TestGame and
 * read transforms found by name under Canvas. Others build a single component from JSON fields
 * with SceneLoader.Build. Time is advanced with host waits or EngineHost.Run.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using AYUI.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests
{
	/// <summary>
	/// Walks down from Canvas, taking at each step the first descendant, inactive ones included,
	/// with the next name, so a path need not name every level; First throws when a name is absent.
	/// </summary>
	static Transform Find(params string[] path)
	{
		Transform t = GameObject.Find("Canvas").transform;
		foreach (var name in path)
			t = t.GetComponentsInChildren<Transform>(true).First(c => c.name == name);
		return t;
	}

	static T Build<T>(string fields) where T : Component
	{
		// Wraps fields, a JSON object's text, into a one-component object named Fx whose type is
		// T's class name, and returns that component.
		return SceneLoader.Build("Fx", JsonNode.Parse("{\"components\": [{\"type\": \"" + typeof(T).Name + "\", \"fields\": " + fields + "}]}")).GetComponent<T>();
	}

	[Fact]
	public void ScreenBackSlidesTheGridsOverTheFrames()
	{
		if (TestGame.Isolate(this)) return;
		TestGame.Start().Run("tap BtnMainLevel", "tap 0");
		Transform main = Find("MainLevelScreen", "Grid"), sub = Find("SubLevelScreen", "Grid");
		AY_ViewManager.main.Back();
		EngineHost.Run(0.15f);
		// Mid-slide both grids sit strictly between their ends: the main grid coming in from the
		// left towards 0, the sub grid heading right towards 1080.
		Assert.InRange(main.localPosition.x, -1079, -1);
		Assert.InRange(sub.localPosition.x, 1, 1079);
		EngineHost.Run(0.5f);
		Assert.Equal(0, main.localPosition.x);
		Assert.Equal(1080, sub.localPosition.x);
	}

	[Fact]
	public void HomeBubblesFadeIn()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		var groups = Find("HomeScreen", "Bubbles").GetComponentsInChildren<CanvasGroup>();
		Assert.Equal(6, groups.Length);
		// At least one bubble starts partly transparent, and a second later all six are opaque.
		Assert.Contains(groups, g => g.alpha < 1);
		host.Run("wait 1");
		Assert.All(groups, g => Assert.Equal(1, g.alpha));
	}

	[Fact]
	public void WinRingFillsByOneLevelsShareEachWin()
	{
		if (TestGame.Isolate(this)) return;
		// Levels 7 and 8 end the four levels of the second pack, before a pack of three.
		var host = TestGame.Start(PlayTests.DataAt(7));
		host.Run("tap BtnMainLevel", "tap 1", "tap 3", "swipe 0,0 1,0 2,1 2,0", "swipe 2,1 2,2 1,2 0,2 1,1", "wait 1");
		// Level 7 is the third of the pack's four levels, so its win fills 3/4; the final 3 is the
		// decimal precision.
		Assert.Equal(0.75f, Find("WinSubLevelDialog", "RingFront").GetComponent<Image>().fillAmount, 3);
		host.Run("tap BtnContinue", "wait 1", "swipe 2,0 2,1 2,2 1,2 0,2", "swipe 1,1 1,0 2,0 2,1", "wait 1");
		Assert.Equal(1f, Find("WinSubLevelDialog", "RingFront").GetComponent<Image>().fillAmount, 3);
	}

	[Fact]
	public void SectorMeshFollowsRadiusAngleAndSegments()
	{
		if (TestGame.Isolate(this)) return;
		var sector = Build<SectorGraphic>("{\"m_Radius\": 50, \"m_Degrees\": 100, \"m_Segment\": 36, \"m_Orientation\": \"CW\"}");
		var vh = sector.vertexHelper;
		// The centre, ten 10-degree steps clockwise, and the end exactly at 100 degrees.
		Assert.Equal(12, vh.currentVertCount);
		Assert.Equal(new[] { 0, 1, 2 }, vh.indices.Take(3));
		// Ten triangles of three indices each, fanning from the centre through neighbouring rim
		// points.
		Assert.Equal(30, vh.currentIndexCount);
		Assert.Equal(Vector3.zero, vh.verts[0].position);
		Assert.Equal(50, vh.verts[1].position.x, 3);
		Assert.Equal(-50, vh.verts[10].position.y, 3);
		// Vertex 1 lies at 0 degrees, vertex 10 at 90 degrees clockwise, and vertex 11 at 100
		// degrees, where x is 50 × cos 100° = 50 × -0.17365 = -8.682.
		Assert.Equal(-8.682f, vh.verts[11].position.x, 3);
		sector.Visible = false;
		Assert.Equal(0, vh.currentVertCount);
		// Fewer than 6 segments a circle count as 6: a half circle in 3 steps.
		Assert.Equal(5, Build<SectorGraphic>("{\"m_Degrees\": 180, \"m_Segment\": 2}").vertexHelper.currentVertCount);
	}

	[Fact]
	public void PaintColumnsCoverTheCanvasWidth()
	{
		if (TestGame.Isolate(this)) return;
		foreach (var (width, columns) in new[] { (1080, 18), (1085, 18), (1125, 20) })
		{
			var canvas = new GameObject("Canvas", typeof(Canvas));
			((RectTransform)canvas.transform).sizeDelta = new Vector2(width, 1920);
			var paint = new GameObject("Paint", typeof(PaintAnim));
			paint.transform.SetParent(canvas.transform);
			paint.GetComponent<PaintAnim>().Play("enter");
			// A later transition replaces the columns.
			paint.GetComponent<PaintAnim>().Play("enterFromPlay");
			EngineHost.Run(0.1f);
			// Only the later Play's columns remain after 0.1 s; 1085 still gives 18 while 1125
			// gives 20.
			Assert.Equal(columns, paint.transform.childCount);
		}
	}

	[Fact]
	public void RotationTurnsThenPausesBeforeTheNextTurn()
	{
		if (TestGame.Isolate(this)) return;
		var icon = Build<RotationAnim>("{\"m_Target\": {\"name\": \"Icon\"}, \"m_Orientation\": \"CCW\", \"m_Loop\": true, \"m_LoopInterval\": 0.5, \"m_RotateOnStart\": true}")
			.transform.Find("Icon");
		EngineHost.Run(0.6f);
		// At 0.6 s the icon is halfway round.
		Assert.Equal(180, icon.localEulerAngles.z, 1);
		EngineHost.Run(0.65f);
		// By 1.25 s the turn is complete, and a whole turn reads back as 0.
		Assert.Equal(0, icon.localEulerAngles.z);
		EngineHost.Run(0.4f);
		// At 1.65 s it is still at rest, inside the 0.5 s loop interval.
		Assert.Equal(0, icon.localEulerAngles.z);
		EngineHost.Run(0.3f);
		// At 1.95 s the next turn has begun.
		Assert.InRange(icon.localEulerAngles.z, 30, 120);
	}
}
