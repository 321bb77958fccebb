// Stand-in for the ad networks' manager that the scripts call: no ad network is reached and no ad
// is shown; each call logs which ad was asked for. Nothing here clicks an interstitial: only a
// test's own call sets isinterstitialclicked.
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
	static AdsManager instance;
	public bool isinterstitialclicked;
	public static AdsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("AdsManager").AddComponent<AdsManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
	public void ShowInterstitial() { Debug.Log("Ad asked for: interstitial"); }
	public void ShowUnityAdd() { Advertisement.Show(); }
	public void ShowHeyzappadd() { Debug.Log("Ad asked for: Heyzap"); }
	public void ShowStartApp() { Debug.Log("Ad asked for: StartApp"); }
}

namespace UnityEngine.Advertisements
{
	// Stand-in for the engine's ads package: shows nothing.
	public static class Advertisement
	{
		public static void Show() { Debug.Log("Ad asked for: Unity Ads"); }
	}
}
