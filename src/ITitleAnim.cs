/*
 * Base title animation whose virtual Play and AnimWithSize do nothing unless a subclass overrides
 * them.
 */
using UnityEngine;
using RalbeVex.Public;

public class ITitleAnim : MonoBehaviour {

	public virtual void Play(string animName)
	{
	
	}
	
	public virtual void AnimWithSize()
	{
	
	}
}
