/*
 * Wraps the admob.Admob singleton. Start initializes it with the banner and interstitial IDs and
 * hooks up a logging handler for native-banner events. Callers can show a native banner, show an
 * interstitial once it has loaded, or remove all banners; banners are also removed when the
 * component is disabled.
 */
using System.Collections;
using UnityEngine;

public class initAds : MonoBehaviour
{
	public string bannerID;

	public string popupID;

	public bool topPos;

	public admob.Admob ad;

	private bool adscreated;

	private void Start()
	{
		inIt();
	}

	public void destroynow()
	{
		ad.removeAllBanner();
	}

	public void inIt()
	{
		ad = admob.Admob.Instance();
		ad.nativeBannerEventHandler += onNativeBannerEvent;
		ad.initAdmob(bannerID, popupID);
		Debug.Log("Inited");
	}

	private void OnDisable()
	{
		RemoveBanner();
	}

	private void onNativeBannerEvent(string eventName, string msg)
	{
		Debug.Log("handler onAdmobNativeBannerEvent---" + eventName + "   " + msg);
	}

	public void RequestNativeExpressAdView()
	{
		if (topPos)
		{
			// Dividing pixels by dpi/160 gives density-independent units. For example, a 1080x1920
			// screen at 480 dpi gives 360 by 640, so the top banner is 640/2.25 = 284 tall, while
			// the bottom one is 640/3 = 213.
			admob.Admob.Instance().showNativeBannerRelative(new admob.AdSize((int)(Screen.width / (Screen.dpi / 160f)), (int)(Screen.height / (Screen.dpi / 160f) / 2.25f)), admob.AdPosition.TOP_CENTER, 0, bannerID, "defaultNativeBanner");
		}
		else
		{
			admob.Admob.Instance().showNativeBannerRelative(new admob.AdSize((int)(Screen.width / (Screen.dpi / 160f)), (int)(Screen.height / (Screen.dpi / 160f) / 3f)), admob.AdPosition.BOTTOM_CENTER, 0, bannerID, "defaultNativeBanner");
		}
		Debug.Log((int)(Screen.height / (Screen.dpi / 160f) / 3f));
	}

	public void RemoveBanner()
	{
		admob.Admob.Instance().removeAllBanner();
	}

	public void createPopup()
	{
		admob.Admob.Instance().loadInterstitial();
		StartCoroutine(ShowInterstitial());
	}

	public void nativeAds()
	{
	}

	private IEnumerator ShowInterstitial()
	{
		// Polls every frame until the loaded interstitial reports ready, and only then shows it.
		yield return new WaitUntil(() => admob.Admob.Instance().isInterstitialReady());
		admob.Admob.Instance().showInterstitial();
	}

	private void Update()
	{
	}
}
