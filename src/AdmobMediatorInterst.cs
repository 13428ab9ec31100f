/*
 * Keeps one interstitial ad ready by trying a list of unit ids in order, with DefaultAdId appended
 * as the last fallback. LoadAd requests the slot at IndexAd and then advances it; the failure
 * handler walks on through the list and, once the last id fails, waits 3 s and restarts at the
 * first. ShowAd shows the loaded slot and starts a fresh round.
 */
using UnityEngine;
using GoogleMobileAds.Api;
public class AdmobMediatorInterst : MonoBehaviour {

	private RewardBasedVideoAd rewardBasedVideo;
	private InterstitialAd [] interstitial;
	public string DefaultAdId = "ca-app-pub-****************/**********";
	public string[] AdsId;
	private string[] AdsIdAll;
	private bool isFail = false;
	private bool isStarted = false;
	private bool _isLoaded = false;
	private bool isComplete = false;
	private int IndexAd=0;
	private int MaxIndexAd = 0;
	private GBtScr _GBtScr;
	// Use this for initialization
	void Start () {
		_GBtScr = GameObject.Find("GBtObj").GetComponent<GBtScr>();
		AdsIdAll = new string[AdsId.Length+1];
		for(int i=0;i<AdsId.Length;i++){
			AdsIdAll[i] = AdsId[i];
		}
		AdsIdAll[AdsIdAll.Length-1] = DefaultAdId;
		MaxIndexAd = AdsIdAll.Length;
		// One InterstitialAd per id, all sharing the same handlers, so IndexAd rather than the
		// sender tracks which slot is in flight.
		interstitial = new InterstitialAd [AdsIdAll.Length];
		for(int i=0;i<AdsIdAll.Length;i++){
			interstitial[i] = new InterstitialAd(AdsIdAll[i]);
			interstitial[i].OnAdLoaded += HandleOnAdLoaded;
			interstitial[i].OnAdFailedToLoad += HandleOnAdFailedToLoad;
			interstitial[i].OnAdClosed += HandleOnAdClosed;
		}
		LoadAd();
	}
	public void HandleOnAdLoaded(object sender, System.EventArgs args)
	{
		_GBtScr.GBt_Debug("HandleOnAdLoaded "+IndexAd.ToString());
		_GBtScr.GBt_Debug("HandleOnAdLoaded "+sender.ToString());
		_isLoaded = true;
	}

	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		_GBtScr.GBt_Debug("HandleOnAdFailedToLoad "+IndexAd.ToString());
		// Example with two AdsId: slots 0 to 2 and MaxIndexAd 3; a failure on slot 2 leaves
		// IndexAd at 3, so the round resets.
		if(IndexAd<MaxIndexAd){
			LoadAd();
		}else{
			IndexAd = 0;
			Invoke("LoadAd",3f);
		}
	}
	public void HandleOnAdClosed(object sender, System.EventArgs args)
	{
		_GBtScr.GBt_Debug("HandleOnAdClosed "+IndexAd.ToString());
		IndexAd = 0;
		_isLoaded = false;
		Invoke("LoadAd",3f);
	}
	void LoadAd () {
		AdRequest request = new AdRequest.Builder().Build();
		interstitial[IndexAd].LoadAd(request);
		IndexAd++;
	}
	public void ShowAd () {
		_GBtScr.GBt_Debug("ShowAd "+_isLoaded.ToString());
		if(_isLoaded){
			// LoadAd has already advanced IndexAd, so IndexAd-1 is the slot whose load succeeded.
			interstitial[IndexAd-1].Show();
			_isLoaded = false;
			IndexAd = 0;
			Invoke("LoadAd",1f);
		}
	}
	public bool isLoaded(){
		return _isLoaded;
	}
}
