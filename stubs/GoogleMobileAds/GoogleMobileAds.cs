// Stand-in for the Google Mobile Ads (AdMob) plug-in: blank ads that load a frame after their request (and fail
// to while the network is unreachable) and show when asked.
using System;
using RalbeVex.Public;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	// Blank ads are the same for a test device.
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public interface IInAppPurchaseResult
	{
		void FinishPurchase();
	}

	public interface IDefaultInAppPurchaseProcessor
	{
		void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);
		bool IsValidPurchase(string sku);
		string AndroidPublicKey { get; }
	}

	public abstract class BlankAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		protected bool m_Loaded, m_Destroyed;

		public void LoadAd(AdRequest request)
		{
			AY_Later.After(0, () =>
			{
				if (m_Destroyed) return;
				// As an ad network's, a load fails while the network is unreachable.
				if (!AY_Api.Online)
				{
					if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network error" });
					return;
				}
				m_Loaded = true;
				Loaded();
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() { return m_Loaded && !m_Destroyed; }
		public virtual void Destroy() { m_Destroyed = true; }
		protected virtual void Loaded() { }
		protected void Opened() { if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty); }
		protected void Closed() { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); }

		// A full-screen ad: opens at once and closes about a second later (unscaled time).
		protected void ShowFullScreen(string what, Action beforeClose = null)
		{
			m_Loaded = false;
			Debug.Log("[ads] " + what + " shown");
			Opened();
			AY_Later.After(1f, () =>
			{
				if (beforeClose != null) beforeClose();
				Debug.Log("[ads] " + what + " closed");
				Closed();
			});
		}
	}

	// As the plug-in's, a banner shows once loaded unless it was hidden.
	public class BannerView : BlankAd
	{
		bool m_Hidden;
		public bool isShown { get; private set; }

		public BannerView(string adUnitId, AdSize size, AdPosition position) { }

		protected override void Loaded() { if (!m_Hidden) SetShown(true); }
		public void Show() { m_Hidden = false; if (IsLoaded()) SetShown(true); }
		public void Hide() { m_Hidden = true; SetShown(false); }
		public override void Destroy() { Hide(); base.Destroy(); }

		void SetShown(bool shown)
		{
			if (shown == isShown) return;
			isShown = shown;
			Debug.Log(shown ? "[ads] banner shown" : "[ads] banner hidden");
		}
	}

	public class InterstitialAd : BlankAd
	{
		public InterstitialAd(string adUnitId) { }

		// A blank ad offers no in-app purchase, so the processor is never asked.
		public void SetInAppPurchaseProcessor(IDefaultInAppPurchaseProcessor processor) { }
		public void Show() { if (IsLoaded()) ShowFullScreen("interstitial"); }
	}

	public class RewardBasedVideoAd : BlankAd
	{
		public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId) { LoadAd(request); }

		public void Show()
		{
			if (!IsLoaded()) return;
			ShowFullScreen("reward video", () => { if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 }); });
			if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
		}
	}
}
