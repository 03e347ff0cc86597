/*
 * Shows or hides every child of this object based on the saved COINS balance. Awake sets the first
 * state. An ad reward, a pack purchase or a taken reward hide the children, and a palette or ship
 * purchase or a continue may show them again. Awake shows them only below minimumPoints, but
 * ShowButton returns only above it, so a balance equal to minimumPoints starts hidden and is shown
 * by the next show event.
 */
using UnityEngine;

public class EarnCoinsForAdScript : MonoBehaviour {
	[SerializeField]
	private int minimumPoints = 10;

	void Awake () {
		if(PlayerPrefs.GetInt ("COINS") < minimumPoints) {
			ShowButton ();
		} 
		else {
			HideButton(0);
		}
	}

	void OnEnable () {
		ShowAdForCoinsScript.OnAdReward += HideButton;
		PurchaserScript.OnSqrsPackPurchase += HideButton;
		RewardCoinsContainerScript.OnRewardTaken += HideButton;
		PaletteShopScript.OnPaletteBought += ShowButton;
		ShipShopScript.OnShipBought += ShowButton;
		HomePanelScript.OnContinueClicked += ShowButton;
	}

	void OnDisable () {
		ShowAdForCoinsScript.OnAdReward -= HideButton;
		PurchaserScript.OnSqrsPackPurchase -= HideButton;
		RewardCoinsContainerScript.OnRewardTaken -= HideButton;
		PaletteShopScript.OnPaletteBought -= ShowButton;
		ShipShopScript.OnShipBought -= ShowButton;
		HomePanelScript.OnContinueClicked -= ShowButton;
	}

	/// <summary>
	/// The reward amount is ignored; the int parameter only lets this method subscribe to the
	/// int-based reward and purchase events.
	/// </summary>
	void HideButton (int reward) {
		foreach(Transform child in transform) {			
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// This overload and the ship overload fit the shop event signatures and ignore their argument,
	/// then apply the same balance check.
	/// </summary>
	void ShowButton (RowData.Palette palette) {
		if(PlayerPrefs.GetInt("COINS") > minimumPoints) {
			return;
		}
		ShowButton();
	}

	void ShowButton (ShipData.Ship ship) {
		if(PlayerPrefs.GetInt("COINS") > minimumPoints) {
			return;
		}
		ShowButton();
	}

	void ShowButton () {
		if(PlayerPrefs.GetInt("COINS") > minimumPoints) {
			return;
		}
		// It toggles whole child GameObjects, unlike ShowAdForCoinsScript, which keeps its button
		// visible and only greys it.
		foreach(Transform child in transform) {
			child.gameObject.SetActive(true);
		}
	}
}
