/*
 * Runs the serialized effects and particle systems of a view from its lifecycle callbacks.
 * OnViewInit initializes the effects and hides the particles, OnViewEnterEnd starts both, and
 * OnViewExitBegin stops and hides them again.
 */
using UnityEngine;
using System.Collections;
using AYUI.UIFrame;
using RalbeVex.Public;
/// <summary>
/// 只需要添加到View上，自动搜索子结点然后播放相应的特效
/// </summary>
public class EffectAttachment : MonoBehaviour,IAY_ViewAttachment {
	[SerializeField]
	private ISimpleEffect[] m_OnEnterEffects = new ISimpleEffect[0];
	[SerializeField]
	private ParticleSystem[] m_OnEnterParticles = new ParticleSystem[0];
	
	void Start () {
	}
	
	void OnViewInit()	//对要用到的特效和粒子初始化
	{
		foreach (ISimpleEffect ef in m_OnEnterEffects) {
			ef.Init();
		}
		
		foreach (ParticleSystem ps in m_OnEnterParticles) {
			ps.time = 0;
			ps.Stop();
			ps.gameObject.SetActive(false);
		}
	}
	
	IEnumerator StopParticleOnComplete(ParticleSystem particle)
	{
		// Each particle is hidden 0.05 s after its duration, so a 1 s system is stopped 1.05 s
		// after it starts.
		yield return new WaitForSeconds(particle.duration + 0.05f);
		particle.Stop();
		particle.gameObject.SetActive(false);
	}
	
	void OnViewEnterEnd()	//界面进入完成后开始特效
	{
		foreach (ISimpleEffect ef in m_OnEnterEffects) {
			ef.StartEffect();
		}
		
		foreach (ParticleSystem ps in m_OnEnterParticles) {
			// Reactivated first, since OnViewInit and OnViewExitBegin leave the object inactive.
			ps.gameObject.SetActive(true);
			ps.time = 0;
			ps.Play();
			StartCoroutine(StopParticleOnComplete(ps));
		}
	}

	void OnViewExitBegin()	//退出界面之前关闭所有动画
	{
		foreach (ISimpleEffect ef in m_OnEnterEffects) {
			ef.StopEffect();
		}
		
		foreach (ParticleSystem ps in m_OnEnterParticles) {
			ps.Stop();
			ps.gameObject.SetActive(false);
		}
	}
}
