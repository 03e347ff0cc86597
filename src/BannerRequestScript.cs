using UnityEngine;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class BannerRequestScript : MonoBehaviour {
	[SerializeField]
	private string _androidId;
	[SerializeField]
	private string _iosId;
	[SerializeField]
	private string _androidInterstitialId;
	[SerializeField]
	private string _iosInterstitialId;
	[SerializeField]
	private bool _testAds = true;
	[SerializeField]
	private float _delay = 60f;
	private BannerView _bannerView;
	private InterstitialAd _interstitial;
	private bool _isPlaying;
	private bool _noAds;
	private bool _requestBanner = true;

	public bool InterstitialReady {
		get {
			return _interstitial != null && _interstitial.IsLoaded();
		}
	}

	public static System.Action OnInterstitialClosed = () => {};

	void Awake () {
		StartCoroutine(DelayedRequestCoroutine());
		StartCoroutine(DelayedRequestInterstitialCoroutine());
		HomePanelScript.OnPlayClicked += StartPlaying;
		HomePanelScript.OnLoadMenu += StopPlaying;
		PurchaserScript.OnNoAdsPurchase += DisableBanner;
	}

	void OnDestroy () {
		HomePanelScript.OnPlayClicked -= StartPlaying;
		HomePanelScript.OnLoadMenu -= StopPlaying;
		PurchaserScript.OnNoAdsPurchase -= DisableBanner;
	}

	private IEnumerator DelayedRequestCoroutine () {
		while(true) {		
			if(_requestBanner) {
				_requestBanner = false;
				RequestBanner();
			}
			yield return new WaitForSeconds(_delay);	
		}
	}

	public void StartPlaying () {
		if (_noAds || !PlayerPrefs.HasKey ("TutorialShowed")) {
			return;
		}
		StartCoroutine(DelayedShowBannerCoroutine());
	}

	public void StopPlaying () {
		if (_noAds) {
			return;
		}
		_isPlaying = false;
		_bannerView.Hide();
	}

	public void DisableBanner () {
		_noAds = true;
		StopPlaying();
	}

	public void ShowInterstitial () {
		if (!InterstitialReady || _noAds) {
			return;
		}	
		if(!Application.isEditor) {
			SFXControllerScript.Instance.PauseMusic();
			_interstitial.Show();
		}
	}

	public void RequestInterstitial () {
		#if UNITY_ANDROID
		string adUnitId = _androidInterstitialId;
		#elif UNITY_IPHONE
		string adUnitId = _iosInterstitialId;
		#else
		string adUnitId = "unexpected_platform";
		#endif

		// Clean up interstitial ad before creating a new one.
		if (_interstitial != null) {
			_interstitial.Destroy();
		}

		// Create an interstitial.
		_interstitial = new InterstitialAd(adUnitId);

		// Register for ad events.
		_interstitial.OnAdFailedToLoad += HandleOnInterstitialFailedToLoad;
		_interstitial.OnAdClosed += HandleOnInterstitialClosed;

		// Load an interstitial ad.
		AdRequest request;
		if (_testAds) {
			request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice("205f8d6fc5acc0fffddba3eb70ccd035").Build();
		} else {
			request = new AdRequest.Builder().Build();
		}
		_interstitial.LoadAd(request);
	}

	public void RequestBanner () {
		#if UNITY_ANDROID
		string adUnitId = _androidId;
		#elif UNITY_IPHONE
		string adUnitId = _iosId;
		#else
		string adUnitId = "unexpected_platform";
		#endif

		// Clean up banner ad before creating a new one.
		if (_bannerView != null) {
			_bannerView.Destroy();
		}

		// Create a banner at the bottom of the screen.
		_bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

		// Register for ad events.
		_bannerView.OnAdLoaded += HandleOnAdLoaded;
		_bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;

		// Load a banner ad.
		AdRequest request;
		if (_testAds) {
			request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice("205f8d6fc5acc0fffddba3eb70ccd035").Build();
		} else {
			request = new AdRequest.Builder().Build();
		}
		_bannerView.LoadAd(request);
	}

	#region Banner callback handlers
	void HandleOnAdLoaded (object sender, System.EventArgs args) {
		print("OnAdLoaded event received.");
		if(_isPlaying) {
			_bannerView.Show();
		} 
		else {
			_bannerView.Hide();
		}
	}

	void HandleOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		print("OnAdFailedToLoad event received.");
		_requestBanner = true;
	}
	#endregion


	#region Interstitial callback handlers
	void HandleOnInterstitialFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
		StartCoroutine(DelayedRequestInterstitialCoroutine());
	}

	void HandleOnInterstitialClosed (object sender, System.EventArgs args)
	{
		RequestInterstitial();		
		StartCoroutine(DelayedTurnMusicCoroutine());
		OnInterstitialClosed();
	}
	#endregion

	private IEnumerator DelayedShowBannerCoroutine () {
		yield return new WaitForSeconds(0.5f);
		_isPlaying = true;
		_bannerView.Show();
	}

	private IEnumerator DelayedRequestInterstitialCoroutine () {
		yield return new WaitForSeconds(0.5f);
		RequestInterstitial();
	}

	private IEnumerator DelayedTurnMusicCoroutine () {
		yield return null;
		SFXControllerScript.Instance.PlayMusic();
	}
}
