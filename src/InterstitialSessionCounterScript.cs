/*
 * Decides when an interstitial is shown on return to the menu. Each OnLoadMenu counts one session.
 * Once the count reaches _sessionsInterval, or _interstitialInterval seconds have passed since the
 * last reset, it asks BannerRequestScript to show a loaded interstitial. Closing the ad resets
 * both the count and the timer.
 */
using UnityEngine;
using System;

public class InterstitialSessionCounterScript : MonoBehaviour {
	[SerializeField]
	private BannerRequestScript _request;
	[SerializeField]
	private float _interstitialInterval = 300f;
	[SerializeField]
	private int _sessionsInterval = 5;
	private DateTime _timer;
	private int _currentSession;

	void Awake () {
		_timer = System.DateTime.Now;
		// Starting at -1 makes the first menu load count as session 0.
		_currentSession = -1;
		HomePanelScript.OnLoadMenu += TryShowInterstitial;	
		BannerRequestScript.OnInterstitialClosed += ResetCounter;	
	}

	void OnDestroy () {
		HomePanelScript.OnLoadMenu -= TryShowInterstitial;
		BannerRequestScript.OnInterstitialClosed -= ResetCounter;	
	}

	public void TryShowInterstitial () {	
		_currentSession++;
		// With the defaults 5 and 300, loads one to four after a reset return early unless 300 s
		// have passed, and the fifth load goes through. If no ad is loaded, the count keeps
		// rising, so every later load tries again.
		if (_currentSession < _sessionsInterval && (System.DateTime.Now - _timer).TotalSeconds < _interstitialInterval) {
			return;
		}
		if (_request.InterstitialReady) {			
			Debug.Log("show interstitial");
			_request.ShowInterstitial();
		}
	}

	public void ResetCounter () {
		_timer = System.DateTime.Now;
		_currentSession = 0;
	}
}
