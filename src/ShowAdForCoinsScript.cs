/*
 * Runs a Unity Ads rewarded video that pays coins, and sets how its shop button looks. The button
 * is active only while the saved COINS balance is low. A finished video raises the static
 * OnAdReward with _coinReward. This script also listens to that event to grey the button out, and
 * shop purchases or a continue may enable it again. The coin payout is left to the subscribers of
 * OnAdReward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ShowAdForCoinsScript : MonoBehaviour {
	[SerializeField]
	private Button _buyButton;
	[SerializeField]
	private Text _amountText;
	[SerializeField]
	private Image _sqrsImage;
	[SerializeField]
	private GameObject _stripes;
	[SerializeField]
	private string _rewardedVideoName = "rewardedVideo";
	[SerializeField]
	private int _coinReward = 150;
	[SerializeField]
	private int minimumPointsForAd = 10;

	/// <summary>
	/// This colour is read from the text in Awake so that ShowButton can restore the original look
	/// after HideButton has greyed it.
	/// </summary>
	private Color _adButtonEnabledColor;
	private Color _adButtonDisabledColor = Color.gray;

	public delegate void RewardAdHandler (int reward);
	/// <summary>
	/// It starts as a no-op lambda, so invoking it with no subscribers does not throw.
	/// </summary>
	public static RewardAdHandler OnAdReward = (int a) => {};

	void Awake () {
		_adButtonEnabledColor = _amountText.color;
		// The button is enabled at start only when the balance is below the threshold and a video
		// is ready. In every other case it falls through to HideButton.
		if(PlayerPrefs.GetInt("COINS") < minimumPointsForAd) {
			if (Advertisement.IsReady(_rewardedVideoName)) {
				ShowButton ();
				return;
			}
		} 
		HideButton(0);
	}

	void OnEnable () {
		OnAdReward += HideButton;
		PaletteShopScript.OnPaletteBought += ShowButton;
		ShipShopScript.OnShipBought += ShowButton;
		HomePanelScript.OnContinueClicked += ShowButton;
		HomePanelScript.OnEarnCoinsClicked += ShowRewardedAd;
	}

	void OnDisable () {
		OnAdReward -= HideButton;
		PaletteShopScript.OnPaletteBought -= ShowButton;
		ShipShopScript.OnShipBought -= ShowButton;
		HomePanelScript.OnContinueClicked -= ShowButton;
		HomePanelScript.OnEarnCoinsClicked -= ShowRewardedAd;
	}

	/// <summary>
	/// If no video is ready, this does nothing and gives the player no feedback.
	/// </summary>
	public void ShowRewardedAd () {		
		if (Advertisement.IsReady(_rewardedVideoName)) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(_rewardedVideoName, options);
		}
	}

	/// <summary>
	/// Only Finished pays out, reporting progress id 16 and raising OnAdReward. Skipped and Failed
	/// are only logged and give nothing.
	/// </summary>
	private void HandleShowResult (UnityEngine.Advertisements.ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			GameCenterScript.ReportProgress (16);
			OnAdReward(_coinReward);
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

	/// <summary>
	/// Only the Button component is disabled, so the button stays on screen with stripes and grey
	/// colours and ignores clicks.
	/// </summary>
	void HideButton (int reward) {
		_stripes.SetActive(true);
		_buyButton.enabled = false;		
		_sqrsImage.color = _adButtonDisabledColor;
		_amountText.color = _adButtonDisabledColor;		
	}

	void ShowButton (RowData.Palette palette) {
		if(PlayerPrefs.GetInt("COINS") > minimumPointsForAd) {
			return;
		}
		ShowButton();
	}

	void ShowButton (ShipData.Ship ship) {
		if(PlayerPrefs.GetInt("COINS") > minimumPointsForAd) {
			return;
		}
		ShowButton();
	}

	/// <summary>
	/// Unlike Awake, this does not check whether a video is ready. A click in that state then falls
	/// through ShowRewardedAd without showing anything.
	/// </summary>
	void ShowButton () {
		if(PlayerPrefs.GetInt("COINS") > minimumPointsForAd) {
			return;
		}
		_stripes.SetActive(false);
		_buyButton.enabled = true;		
		_sqrsImage.color = _adButtonEnabledColor;
		_amountText.color = _adButtonEnabledColor;	
	}
}
