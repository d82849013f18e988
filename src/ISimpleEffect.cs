/*
 * Abstract base for effects that EffectAttachment initializes, starts and stops along with its
 * view.
 */
using UnityEngine;

/// <summary>
/// 效果组件需要继承的基类
/// </summary>
public abstract class ISimpleEffect : MonoBehaviour {
	public abstract void Init();
	public abstract void StartEffect();
	public abstract void StopEffect();
}
