/*
 * Rotates this object about z by angle degrees in steps, one step each time more than Interval
 * seconds have passed since the last one.
 */
using UnityEngine;

public class SelfRotation2 : MonoBehaviour 
{
	float mTime = 0f;
	public float angle;
	public float Interval;
	void Update () 
	{
		if (Time.time-mTime>Interval)
		{
			mTime = Time.time;
			gameObject.transform.Rotate(new Vector3(0,0,1),angle);
		}
	}
}
