// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: nothing is sent anywhere and
// no ad is seen. As the SDK, a load answers on a later frame (here it always loads); showing a
// loaded rewarded video raises opening, started, rewarded and closed; an interstitial, closed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds { public static void Initialize(string appId) { } }

	public class AdRequest
	{
		public class Builder { public AdRequest Build() => new AdRequest(); }
	}

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	// What a rewarded video and an interstitial share: a load that answers on the next frame.
	public abstract class LoadedAd
	{
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		protected void Load() => Engine.Later(() =>
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		});

		protected bool TakeLoaded()
		{
			bool was = loaded;
			loaded = false;
			return was;
		}

		protected void Closed() => OnAdClosed?.Invoke(this, EventArgs.Empty);
	}

	public class RewardBasedVideoAd : LoadedAd
	{
		static RewardBasedVideoAd instance;
		static RewardBasedVideoAd() => Engine.Resetting += () => instance = null;
		public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
		public event EventHandler<EventArgs> OnAdOpening, OnAdStarted, OnAdLeavingApplication;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId) => Load();

		public void Show()
		{
			if (TakeLoaded())
				Engine.Later(() =>
				{
					OnAdOpening?.Invoke(this, EventArgs.Empty);
					OnAdStarted?.Invoke(this, EventArgs.Empty);
					OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
					Closed();
				});
		}
	}

	public class InterstitialAd : LoadedAd
	{
		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) => Load();

		public void Show()
		{
			if (!TakeLoaded())
				return;
			Console.WriteLine("Interstitial ad shown");
			Engine.Later(Closed);
		}
	}

	public class BannerView
	{
		// The banner made last, for the host and the tests to see whether it shows.
		public static BannerView Latest { get; private set; }
		public bool IsShowing { get; private set; }
		public BannerView(string adUnitId, AdSize size, AdPosition position) { Latest = this; }
		public void LoadAd(AdRequest request) { }
		public void Show() => IsShowing = true;
		public void Hide() => IsShowing = false;
	}
}
