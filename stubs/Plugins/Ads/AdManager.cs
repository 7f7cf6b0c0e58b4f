// Stand-in for the ad façade over the ad networks (nend, i-mobile, Zucks, AdMob, Unity Ads): no ad
// is shown; each ad that would be shown is recorded in AdManager.Shown and logged. The record and
// IsExclusion start afresh after each EngineHost.Reset().
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	[Flags]
	public enum InterFlag
	{
		None = 0,
		Nend = 1,
		Imobile = 2,
		Zucks = 4,
		Admob = 8,
		UnityAds = 16
	}

	static readonly List<string> shown = new List<string>();
	static bool isExclusion;
	static int resetCount;

	/// <summary>Every ad that would have been shown or hidden since the last EngineHost.Reset(), in order ("Banner 上段バナー", "BannerHide", …).</summary>
	public static List<string> Shown
	{
		get { Sync(); return shown; }
	}

	/// <summary>Set just before the app is left on purpose (mail, review page): the next resume ad is skipped.</summary>
	public static bool IsExclusion
	{
		get { Sync(); return isExclusion; }
		set { Sync(); isExclusion = value; }
	}

	static void Sync()
	{
		if (resetCount == EngineHost.ResetCount)
			return;
		resetCount = EngineHost.ResetCount;
		shown.Clear();
		isExclusion = false;
	}

	/// <summary>The interstitial networks that are ready; here every one counts as initialised.</summary>
	protected InterFlag isinterinit = InterFlag.Nend | InterFlag.Imobile | InterFlag.Zucks | InterFlag.Admob | InterFlag.UnityAds;

	internal static void Record(string ad)
	{
		Shown.Add(ad);
		Debug.Log("Ad: " + ad);
	}

	public virtual void MoreAppShow()
	{
		Record("MoreApp");
	}

	public void BannerShow(string tag)
	{
		Record("Banner " + tag);
	}

	public void BannerHide()
	{
		Record("BannerHide");
	}

	public void RectangleShow(string tag)
	{
		Record("Rectangle " + tag);
	}

	public void RectangleHide()
	{
		Record("RectangleHide");
	}

	public void IconShow()
	{
		Record("Icon");
	}

	public void GoodAdShow()
	{
		Record("GoodAd");
	}

	/// <summary>The ad on return to the app; skipped once, clearing IsExclusion, when it is set.</summary>
	public void FullScreenAdShow()
	{
		if (IsExclusion)
		{
			IsExclusion = false;
			return;
		}
		Record("FullScreenAd");
	}

	protected void NendInterstitialShow()
	{
		Record("NendInterstitial");
	}

	protected void ImobileInterstitialShow()
	{
		Record("ImobileInterstitial");
	}

	protected void ImobileTextPopupShow()
	{
		Record("ImobileTextPopup");
	}

	protected void ImobileBigInterstitialShow()
	{
		Record("ImobileBigInterstitial");
	}

	protected void UnityAdsShow()
	{
		Record("UnityAds");
	}

	protected void ZucksInterstitialShow()
	{
		Record("ZucksInterstitial");
	}

	protected void AdmobInterstitialShow()
	{
		Record("AdmobInterstitial");
	}
}
