using System;
using System.Collections;
using UnityEngine;

// Stands in for the renderer that captured an object into a texture: no rendering here, so the
// texture is a blank one of the asked bounds, handed on the next frame as the capture would be.
public class ScreenshotCapturer : MonoBehaviour {
	public static ScreenshotCapturer instance { get; private set; }

	void Awake()
	{
		instance = this;
	}

	public void CaptureGameObject(GameObject target, Vector2 bounds, bool transparent, Action<Texture2D> callback)
	{
		StartCoroutine(Capture(bounds, callback));
	}

	IEnumerator Capture(Vector2 bounds, Action<Texture2D> callback)
	{
		yield return null;
		callback(new Texture2D(Mathf.RoundToInt(bounds.x), Mathf.RoundToInt(bounds.y)));
	}
}
