/*
 * Drives two rewarded Unity Ads units, one general and one for the tickets popup, with this
 * singleton as the SDK listener. Init starts the SDK, and a completed initialization loads both
 * units. Each load callback sets that unit's ready flag, and Show clears it. A completed view pays
 * the reward through PlayerController and loads the unit again for the next showing.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsController : Singleton<UnityAdsController>, IUnityAdsInitializationListener, IUnityAdsLoadListener, IUnityAdsShowListener
{
	string _rewardedVideoAdUnitId = "rewardedVideo";
	string _ticketsPopupAdUnitId = "ticketsPopup";
	/// <summary>
	/// Initialization passes this flag, so ads run in Unity Ads test mode.
	/// </summary>
	bool enableTestMode = true;
	bool _isRewardedVideoLoaded;
	bool _isTicketsPopupLoaded;

	protected UnityAdsController() {
	}

	public void Init(){
		if (Advertisement.isSupported){
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", enableTestMode, this);
		}
	}

	public void OnInitializationComplete()
    {
        Debug.Log("[Unity Ads] initialization complete.");
        Advertisement.Load(_rewardedVideoAdUnitId, this);
        Advertisement.Load(_ticketsPopupAdUnitId, this);
    }

    public void OnInitializationFailed(UnityAdsInitializationError error, string message)
    {
        Debug.Log($"[Unity Ads] Initialization Failed: {error.ToString()} - {message}");
    }
	
	public void OnUnityAdsAdLoaded(string adUnitId)
	{
		Debug.Log($"[Unity Ads] Ad Loaded: {adUnitId}");

		// Any other ad unit id is only logged and sets no flag.
		if (adUnitId.Equals (_rewardedVideoAdUnitId)) {
			_isRewardedVideoLoaded = true;	
		}
		if (adUnitId.Equals (_ticketsPopupAdUnitId)) {
			_isTicketsPopupLoaded = true;	
		}
	}

	/// <summary>
	/// All three must hold: the player is allowed to see ads, the platform supports them, and a
	/// load has finished since the last show.
	/// </summary>
	public bool IsRewardedVideoReadyAndCanShow(){
		return Singleton<PlayerController>.Instance.ShowAds() && Advertisement.isSupported && this._isRewardedVideoLoaded;
	}

	public bool IsRewardedVideoReadyAndCanShowOnPopup(){
		return Singleton<PlayerController>.Instance.ShowAdsOnTicketsPopup() && Advertisement.isSupported && this._isTicketsPopupLoaded;
	}

	/// <summary>
	/// Clearing the flag before showing means the same load cannot be shown twice; only a later
	/// load callback sets it again.
	/// </summary>
	public void ShowRewardedVideo(){
		_isRewardedVideoLoaded = false;
		Advertisement.Show(_rewardedVideoAdUnitId, this);	
	}

	public void ShowRewardedVideoOnPopup(){
		_isTicketsPopupLoaded = false;
		Advertisement.Show(_ticketsPopupAdUnitId, this);	
	}

	/// <summary>
	/// A completed view pays the reward, with true meaning the popup unit, and reloads that unit. A
	/// skipped or unknown result pays nothing but still reloads the unit. A completed view of an
	/// unknown unit is neither rewarded nor reloaded.
	/// </summary>
	public void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState showCompletionState)
	{
		if (adUnitId.Equals (_rewardedVideoAdUnitId) && showCompletionState.Equals (UnityAdsShowCompletionState.COMPLETED)) {
			Debug.Log ("[Unity Ads] Unity Ads Rewarded Video Completed");
			// Reward the user for watching the ad to completion.
			Singleton<PlayerController>.Instance.PayRewardedVideo(false);
            Advertisement.Load(_rewardedVideoAdUnitId, this);
		}
		if (adUnitId.Equals (_ticketsPopupAdUnitId) && showCompletionState.Equals (UnityAdsShowCompletionState.COMPLETED)) {
			Debug.Log ("[Unity Ads] Rewarded Ad on Tickets Popup Completed");
			// Reward the user for watching the ad to completion.
			Singleton<PlayerController>.Instance.PayRewardedVideo(true);
            Advertisement.Load(_ticketsPopupAdUnitId, this);
		}
		if (!showCompletionState.Equals (UnityAdsShowCompletionState.COMPLETED)) {
			Advertisement.Load(adUnitId, this);
		}
	}

	/// <summary>
	/// A failed load only logs, and the ready flag stays false, so that unit is not offered until
	/// something else loads it.
	/// </summary>
	public void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message)
	{
		Debug.Log($"[Unity Ads] Error loading Ad Unit {adUnitId}: {error.ToString()} - {message}");
	}

	/// <summary>
	/// After a failed show the unit is loaded again so it can become ready later.
	/// </summary>
	public void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message)
	{
		Debug.Log($"[Unity Ads] Error showing Ad Unit {adUnitId}: {error.ToString()} - {message}");
		Advertisement.Load(adUnitId, this);
	}

	public void OnUnityAdsShowStart (string adUnitId){
	}

	public void OnUnityAdsShowClick (string adUnitId) {
	}
}
