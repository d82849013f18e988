using System;
using System.Collections;
using UnityEngine;

public static class GameUtils
{
	// A hidden object that runs the delayed actions.
	class Runner : MonoBehaviour
	{
	}

	static Runner s_Runner;

	static void Run(IEnumerator routine)
	{
		if (!s_Runner)
		{
			GameObject go = new GameObject("GameUtilsRunner");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<Runner>();
		}
		s_Runner.StartCoroutine(routine);
	}

	public static void WaitForFramesDo(int frames, Action action)
	{
		Run(FramesDo(frames, action));
	}

	public static void WaitForSecondsDo(float seconds, Action action)
	{
		Run(SecondsDo(seconds, action));
	}

	static IEnumerator FramesDo(int frames, Action action)
	{
		while (frames-- > 0) yield return null;
		action();
	}

	static IEnumerator SecondsDo(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	// Seconds until the next daily level opens: the current one's opening time while it is still
	// ahead, else the next midnight.
	public static float DailySurplusTime()
	{
		DateTime open = GameApp.levelMgr.DailyOpenTime(GameApp.levelMgr.CurrentDailyLevel);
		if (open <= DateTime.Now) open = DateTime.Today.AddDays(1);
		return (float)(open - DateTime.Now).TotalSeconds;
	}
}
