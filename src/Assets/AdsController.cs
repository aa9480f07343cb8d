/*
 * Static front for ads: readiness checks and rewarded-video playback are forwarded to the
 * UnityAdsController singleton, and each playback request is followed by recording the show time
 * on the PlayerController singleton.
 */
using UnityEngine;

public class AdsController
{
	private static bool isOnTicketsPopup;

	public static void Init(){
		Singleton<UnityAdsController>.Instance.Init ();
	}

	public static bool IsRewardedVideoReadyAndCanShow(){
		return Singleton<UnityAdsController>.Instance.IsRewardedVideoReadyAndCanShow ();
	}

	public static bool IsRewardedVideoReadyAndCanShowOnPopup(){
		return Singleton<UnityAdsController>.Instance.IsRewardedVideoReadyAndCanShowOnPopup ();
	}

	public static void ShowRewardedVideo(){
		isOnTicketsPopup = false;
		Singleton<UnityAdsController>.Instance.ShowRewardedVideo ();
		Singleton<PlayerController>.Instance.UpdateLastShowAdTime();
	}

	public static void ShowRewardedVideoOnPopup(){
		Singleton<UnityAdsController>.Instance.ShowRewardedVideoOnPopup ();
		Singleton<PlayerController>.Instance.UpdateLastShowAdTime();
	}
}
