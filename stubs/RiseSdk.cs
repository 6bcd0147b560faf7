// Stands in for the RiseSdk phone SDK (ads, billing, analytics) and its RiseSdkListener callbacks.
using System;
using UnityEngine;

public class RiseSdk
{
	private static RiseSdk instance;
	private bool bannerShown;

	/// <summary>
	/// The answer of Pay: false (unpaid) unless a test sets it.
	/// </summary>
	public static bool paid = false;

	public static RiseSdk Instance
	{
		get
		{
			if (instance == null)
				instance = new RiseSdk();
			return instance;
		}
	}

	public void Init()
	{
	}

	public void Pay(int billingId)
	{
		Debug.Log("[billing] payment for item " + billingId + (paid ? ": paid" : ": not paid"));
		RiseSdkListener.paymentResult(paid, billingId);
	}

	/// <summary>
	/// The player watches the whole video, so the reward is always granted.
	/// </summary>
	public void ShowRewardAd(int rewardId)
	{
		Debug.Log("[ad] reward video " + rewardId + " watched");
		RiseSdkListener.rewardAdResult(true, rewardId);
	}

	public bool HasRewardAd()
	{
		return true;
	}

	public void ShowAd(string tag)
	{
		Debug.Log("[ad] full screen ad: " + tag);
	}

	public void ShowBanner(int pos)
	{
		if (!bannerShown)
			Debug.Log("[ad] banner shown at " + pos);
		bannerShown = true;
	}

	public void CloseBanner()
	{
		if (bannerShown)
			Debug.Log("[ad] banner closed");
		bannerShown = false;
	}

	/// <summary>
	/// Analytics: nothing a player would see.
	/// </summary>
	public void TrackEvent(string category, string action, string label, int value)
	{
	}

	public void Rate()
	{
		Debug.Log("[sdk] store rating page opened");
	}

	public void OnExit()
	{
		Debug.Log("[sdk] exit dialog");
	}
}

public class RiseSdkListener
{
	public static event Action<bool, int> OnRewardAdEvent;
	public static event Action<string> OnReceiveNotificationData;
	public static event Action<bool, int> OnPaymentEvent;

	internal static void rewardAdResult(bool success, int rewardId)
	{
		if (OnRewardAdEvent != null)
			OnRewardAdEvent(success, rewardId);
	}

	internal static void paymentResult(bool success, int billingId)
	{
		if (OnPaymentEvent != null)
			OnPaymentEvent(success, billingId);
	}
}
