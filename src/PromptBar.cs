/*
 * Fades its CanvasGroup's alpha over m_FadeTime seconds with a coroutine: Open activates the
 * object and fades in from 0, Close fades out from the current alpha and then deactivates. Each
 * entry point stops any running fade first, so a new call replaces the old fade.
 */
using System.Collections;
using UnityEngine;

// A bar of the play screen that fades in when opened and out when closed.
public class PromptBar : MonoBehaviour {
	[SerializeField]
	private float m_FadeTime = 0.3f;

	CanvasGroup group {
		get {
			var g = GetComponent<CanvasGroup>();
			// The CanvasGroup is added on first use when the object lacks one.
			return g != null ? g : gameObject.AddComponent<CanvasGroup>();
		}
	}

	public void Open()
	{
		StopAllCoroutines();
		gameObject.SetActive(true);
		StartCoroutine(Fade(1, false));
	}

	public void Close()
	{
		// Unity cannot start a coroutine on an inactive object, so an already hidden bar is left
		// as it is.
		if (gameObject.activeInHierarchy) {
			StopAllCoroutines();
			StartCoroutine(Fade(0, true));
		}
	}

	public void CloseNow()
	{
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	IEnumerator Fade(float to, bool hide)
	{
		// A close starts from the current alpha, so closing halfway through an open fades out from
		// there; with m_FadeTime 0 the loop is skipped and alpha jumps to its target.
		float from = hide ? group.alpha : 0;
		for (float t = 0; t < m_FadeTime; t += Time.deltaTime) {
			group.alpha = Mathf.Lerp(from, to, t / m_FadeTime);
			yield return null;
		}
		group.alpha = to;
		if (hide) {
			gameObject.SetActive(false);
		}
	}
}
