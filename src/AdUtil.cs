/*
 * Forwards banner and interstitial ad requests, by method name and without arguments, to the
 * Android activity held by the shared AndroidUtil. One instance is created on first use.
 */
using UnityEngine;

public class AdUtil
{
	//SINGLETON
	private static AdUtil instance;

	private AndroidUtil androidUtil;

	private AdUtil()
	{
		androidUtil = AndroidUtil.GetInstance();
	}

	public static AdUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new AdUtil();
		}

		return instance;
	}

	public void ShowBanner()
	{
		androidUtil.Call("showBanner");
	}

	public void HideBanner()
	{
		androidUtil.Call("hideBanner");
	}

	public void ShowInterstitial()
	{
		androidUtil.Call("showInterstitial");
	}

	public void CancelInterstitial()
	{
		androidUtil.Call("cancelInterstitial");
	}
}
