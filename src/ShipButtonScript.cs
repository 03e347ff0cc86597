/*
 * Shows one ship entry in the ship shop. SetShip fills the background, sprite and price ribbon.
 * Handlers on ShipShopScript's static events recolour the border when a ship is selected and hide
 * the ribbon once this ship is bought. The events are hooked in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipButtonScript : MonoBehaviour {

	[SerializeField]
	private Image _selectBorder;
	[SerializeField]
	private Image _background;
	[SerializeField]
	private Image _shipView;
	[SerializeField]
	private GameObject _priceRibbon;
	[SerializeField]
	private Text _priceText;

	[SerializeField]
	private Color _selectedColor = Color.white;
	[SerializeField]
	private Color _unselectColor = Color.black;

	private ShipData.Ship _ship;

	void Awake() {

		ShipShopScript.OnShipSelected += CheckSelection;
		ShipShopScript.OnShipBought += CheckAfterBuying;
	}

	void OnDestroy() {

		ShipShopScript.OnShipSelected -= CheckSelection;
		ShipShopScript.OnShipBought -= CheckAfterBuying;
	}

	public void SetShip(ShipData.Ship ship, Color c) {

		_ship = ship;
		_background.color = c;

		if(ship.IsBought()) {
			_priceRibbon.SetActive(false);
		} else {
			_priceText.text = ship.price.ToString();
			_priceRibbon.SetActive(true);
		}

		_shipView.sprite = ship.sprite;
	}

	private void CheckSelection(ShipData.Ship ship) {

		// Ships are compared by name, so _ship must be set through SetShip before any selection
		// event arrives.
		if(_ship.name == ship.name) {
			_selectBorder.color = _selectedColor;
		} else {
			_selectBorder.color = _unselectColor;
		}
	}

	private void CheckAfterBuying(ShipData.Ship ship) {

		// IsBought is checked on this button's own ship as well as matching the name.
		if(_ship.name == ship.name && _ship.IsBought()) {
			_priceRibbon.SetActive(false);
		}
	}
}
