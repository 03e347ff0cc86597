/*
 * Mirrors the selected ship's sprite and name into UI elements and tints the background with each
 * changed palette's third color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipUiViewScript : MonoBehaviour {
	[SerializeField]
	Image _shipImage;
	[SerializeField]
	Image _background;
	[SerializeField]
	Text _shipName;

	void Awake(){
		ShipShopScript.OnShipSelected += ChangeShip;
		PaletteShopScript.OnPaletteChanged += ChangePalette;
	}

	void OnDestroy(){
		ShipShopScript.OnShipSelected -= ChangeShip;
		PaletteShopScript.OnPaletteChanged -= ChangePalette;
	}

	void ChangeShip(ShipData.Ship ship){
		_shipImage.sprite = ship.sprite;
		_shipName.text = ship.name;
	}
	void ChangePalette(RowData.Palette palette){
		// The palette must hold at least three colors.
		_background.color = palette.colors[2];
	}
}
