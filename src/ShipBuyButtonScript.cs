/*
 * Labels the ship shop's action button with _selectText for a ship already bought and _buyText
 * otherwise, updating on ShipShopScript's selection and purchase events. It fires the animator's
 * "show" trigger when the shop opens or hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipBuyButtonScript : MonoBehaviour {

	[SerializeField]
	private Text _buttonText;
	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private string _buyText = "BUY";
	[SerializeField]
	private string _selectText = "SELECT";

	void Awake() {
		ShipShopScript.OnShipSelected += SetButtonText;
		ShipShopScript.OnShipBought += SetButtonText;
		ShipShopScript.OnShipHidden += Hide;
		ShipShopScript.OnShipOpened += Show;
	}

	void OnDestroy() {
		ShipShopScript.OnShipSelected -= SetButtonText;
		ShipShopScript.OnShipBought -= SetButtonText;
		ShipShopScript.OnShipHidden -= Hide;
		ShipShopScript.OnShipOpened -= Show;
	}

	private void SetButtonText(ShipData.Ship ship) {
		if(ship.IsBought()) {
			_buttonText.text = _selectText;
		} else {
			_buttonText.text = _buyText;
		}
	}

	private void Show() {
		_animator.SetTrigger("show");
	}

	private void Hide() {
		// Show and Hide set the same trigger, so the animator graph decides which state follows.
		_animator.SetTrigger("show");
	}
}
