/*
 * Drives the ship shop panel. It tracks the selected ship button, shows or hides the panel through
 * Animator triggers on bottom-panel and buy-panel events, and raises static events so other views
 * follow the selection. Clicking a button raises OnShipChanged and OnShipSelected. The buy button
 * either equips an owned ship or spends PlayerPrefs coins and then equips it. The palette picked
 * in the palette shop is cached for tinting buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipShopScript : MonoBehaviour {
	public delegate void ShipShopHandler(ShipData.Ship ship);
	public delegate void SimpleShipShopHandler();

	public static SimpleShipShopHandler OnShipOpened = delegate {};
	public static SimpleShipShopHandler OnShipHidden = delegate {};

	public static ShipShopHandler OnShipSelected = delegate {};
	public static ShipShopHandler OnShipChanged = delegate {};
	public static ShipShopHandler OnDefaultShipSelected = delegate {};

    public static ShipShopHandler OnShipBought = delegate { };

	//wewnętrzna logika
	[SerializeField]
	RowData _data;
	[SerializeField]
	ShipData _shipData;
    [SerializeField]
    Animator _animator;
    [SerializeField]
    Image _opacity;
    [SerializeField]
    Animator _popup;
    /// <summary>
    /// Filled in Start from child order, and button i must correspond to ship i in the ship list,
    /// so InitButtons can only run after Start.
    /// </summary>
    ShipButtonScript[] _buttons;
    int _selectedIndex;
	bool _isVisible;
	RowData.Palette _currentPalette;

    void Awake(){
		BuyPanelScript.OnOpenShop += HideOnStart;
		BuyPanelScript.OnCloseShop += Hide;

		BottomPanelScript.OnShipPanelHide += SwitchHide;
		BottomPanelScript.OnShipPanelShow += SwitchShow;
		PaletteShopScript.OnPaletteSelected += ChangePalette;
	}

	void OnDestroy(){
		BuyPanelScript.OnOpenShop -= HideOnStart;
		BuyPanelScript.OnCloseShop -= Hide;

		BottomPanelScript.OnShipPanelHide -= SwitchHide;
		BottomPanelScript.OnShipPanelShow -= SwitchShow;
		PaletteShopScript.OnPaletteSelected -= ChangePalette;
	}

	void Start(){
		_buttons = GetComponentsInChildren<ShipButtonScript>();
	}

	void HideOnStart(){
		_isVisible = false;
		_animator.SetTrigger("hide");
	}
	public void InitButtons(){
		for(int i = 0; i<_buttons.Length; i++){
			// This requires at least as many ships as buttons and a palette already received
			// through ChangePalette.
			_buttons[i].SetShip(_shipData.GetShips()[i], _currentPalette.colors[0]);
			// Ships are matched by name; if none matches, _selectedIndex keeps its previous value,
			// which is 0 on first use.
			if(_shipData.GetShips()[i].name == _shipData.GetCurrentShip().name){
				_selectedIndex = i;
			}
		}
		OnShipChanged(_shipData.GetShips()[_selectedIndex]);
		OnShipSelected(_shipData.GetShips()[_selectedIndex]);
	}

	public void Hide(){
		if(_isVisible){
			_isVisible = false;
			
			_opacity.color = _data.GetCurrentPalette().colors[0];
			
			_animator.SetTrigger("show");
			OnShipHidden();
		}
		// Runs even when the panel is already hidden, so listeners return to the equipped ship
		// rather than the last one browsed.
		OnShipChanged(_shipData.GetCurrentShip());
	}

	public void SwitchShow(){
		if(!_isVisible){
			_isVisible = true;
			
			_opacity.color = _data.GetCurrentPalette().colors[0];
			
			_animator.SetTrigger("switch");
			
			OnShipOpened();
		}
	}

	public void SwitchHide(){
		if(_isVisible){
			_isVisible = false;
			
			_opacity.color = _data.GetCurrentPalette().colors[0];
			
			_animator.SetTrigger("switch");
			OnShipHidden();
		}
	}

	public void ButtonClicked(ShipButtonScript button){
		for(int i = 0; i<_buttons.Length; i++){
			if(_buttons[i] == button){
				_selectedIndex = i;
				OnShipChanged(_shipData.GetShips()[_selectedIndex]);
				OnShipSelected(_shipData.GetShips()[_selectedIndex]);
				return;
			}
		}
	}

	public void ButtonBuyClicked() {
		if (_shipData.GetShips()[_selectedIndex].IsBought()) {
			SetCurrentShip();
		} else {
			BuyCurrentShip();
		}
	}

	void SetCurrentShip() {
		ShipData.SetCurrentShip(_selectedIndex);
		OnDefaultShipSelected(_shipData.GetShips()[_selectedIndex]);

		SFXControllerScript.Instance.Play("selectClick");
	}

	void BuyCurrentShip() {
		int sum = PlayerPrefs.GetInt("COINS");
		// Example: with 120 coins and a price of 100, the buy leaves 20 coins; a price of 150 only
		// plays the failure sound.
		if (_shipData.GetShips()[_selectedIndex].price <= sum) {
			PlayerPrefs.SetInt("COINS", sum - _shipData.GetShips()[_selectedIndex].price);
			_shipData.GetShips()[_selectedIndex].Buy();

			int boughtCount = 0;
			for (int i = 0; i < _shipData.GetShips().Count; i++) {
				if (_shipData.GetShips()[i].IsBought()) {
					boughtCount++;
				}
			}

			OnShipBought(_shipData.GetShips()[_selectedIndex]);

			SFXControllerScript.Instance.Play("pay_sqrs"); //sound effect

			// A purchase equips the ship straight away, raising the same event as equipping an
			// owned ship.
			ShipData.SetCurrentShip(_selectedIndex);
			OnDefaultShipSelected(_shipData.GetShips()[_selectedIndex]);
		} else {
			SFXControllerScript.Instance.Play("color_row"); //sound effect
		}
	}

    void ChangePalette(RowData.Palette palette){
		_currentPalette = palette;
	}
}
