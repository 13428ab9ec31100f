using UnityEngine;
using GoogleMobileAds.Api;
public class AdmobMediator : MonoBehaviour {

	private RewardBasedVideoAd rewardBasedVideo;
	public string AppId = "ca-app-pub-****************~**********";
	public string[] AdsId;
	public string DefaultAdId = "ca-app-pub-****************/**********";
	private string[] AdsIdAll;
	private bool isFail = false;
	private bool isStarted = false;
	private bool _isLoaded = false;
	private bool isComplete = false;
	private int IndexAd=0;
	private int MaxIndexAd = 0;
	// Use this for initialization
	void Start () {
		// AdsIdAll holds the AdsId entries in order, followed by DefaultAdId as the last entry.
		// With an empty AdsId it holds only the default.
		AdsIdAll = new string[AdsId.Length+1];
		for(int i=0;i<AdsId.Length;i++){
			AdsIdAll[i] = AdsId[i];
		}
		AdsIdAll[AdsIdAll.Length-1] = DefaultAdId;
		// MaxIndexAd equals the number of ids, so IndexAd runs from 0 to MaxIndexAd.
		MaxIndexAd = AdsIdAll.Length;
		MobileAds.Initialize(AppId);
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		 // Called when an ad request has successfully loaded.
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		 // Called when the ad starts to play.
		rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
		// Called when the user should be rewarded for watching a video.
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		// Called when the ad click caused the user to leave the application.
		rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
		LoadAd();
	}
	public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
	{
		_isLoaded = true;
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// LoadAd advances IndexAd after each request, so a failure retries with the next id. With
		// 2 AdsId entries there are 3 ids: after three failures IndexAd is 3, and the chain
		// restarts from the first id after 3 seconds.
		if(IndexAd<MaxIndexAd){
			LoadAd();
		}else{
			IndexAd = 0;
			Invoke("LoadAd",3f);
		}
	}

	public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
	{
		print("HandleRewardBasedVideoOpened event received");
	}

	public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
	{
		print("HandleRewardBasedVideoStarted event received");
	}

	public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
	{
		IndexAd = 0;
		Invoke("LoadAd",3f);
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		isComplete = true;
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
	{
	}
	/// <summary>
	/// Requests the id at IndexAd, then advances the index so the next failure moves on to the next
	/// id.
	/// </summary>
	void LoadAd () {
		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request, AdsIdAll[IndexAd]);
		IndexAd++;
	}
	public void ShowAd () {
		if(_isLoaded){
			_isLoaded = false;
			// Showing starts the id chain over, and the next load is queued one second later.
			IndexAd = 0;
			rewardBasedVideo.Show();
			Invoke("LoadAd",1f);
		}
	}
	public bool isLoaded(){
		return _isLoaded;
	}
	/// <summary>
	/// Reports a reward once and clears the flag, so a single reward never returns true twice.
	/// </summary>
	public bool isRewarded (){
		if(isComplete){
			isComplete = false;
			return true;
		}
		return false;
	}
}
