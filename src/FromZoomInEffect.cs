/*
 * Starts this object at 2.5 times scale and, after 0.1 s, tweens x and y scale back to 1 over 0.4
 * s with an overshooting ease.
 */
using UnityEngine;
using System.Collections;
using RalbeVex.Public;

public class FromZoomInEffect : MonoBehaviour {

	void Start () {
		transform.localScale = new Vector3(2.5f, 2.5f, 1f);
		StartCoroutine(DoEffect());
	}
	
	IEnumerator DoEffect()
	{
		yield return new WaitForSeconds(0.1f);
		AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("x", 1, "y", 1, "time", 0.4f, "easetype", AY_Tween.EaseType.easeOutBack));
	}
}
