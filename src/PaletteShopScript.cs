/*
 * Runs the palette shop screen. It fills the child buttons with palettes from RowData, tracks the
 * selected index, and buys or chooses palettes against the PlayerPrefs "COINS" balance. It opens
 * and closes on BuyPanelScript and BottomPanelScript events and broadcasts its state through
 * static delegates, which PaletteColorChangerScript and others listen to. Show and Hide use the
 * "show" animator trigger and the Switch methods use "switch"; _isVisible keeps the opened and
 * hidden events from firing twice. Start must have collected _buttons before Show or ButtonClicked
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaletteShopScript : MonoBehaviour {

	[SerializeField]
	private RowData _data;
	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private Image _opacity;
	[SerializeField]
	private Animator _popup;

	private PaletteButtonScript[] _buttons;
	private int _selectedIndex;
	private bool _isVisible;

	public delegate void PaletteShopHandler(RowData.Palette palette);
	/// <summary>
	/// Empty delegate defaults let these events be invoked without null checks, even when nothing
	/// is subscribed.
	/// </summary>
	public static PaletteShopHandler OnPaletteSelected = delegate{};
	public static PaletteShopHandler OnPaletteChanged = delegate{};
	public static PaletteShopHandler OnDefaultPaletteSelected = delegate{};
	public static PaletteShopHandler OnPaletteBought = delegate{};

	public delegate void SimplePaletteShopHandler();
	public static SimplePaletteShopHandler OnPaletteOpened = delegate{};
	public static SimplePaletteShopHandler OnPaletteHidden = delegate{};

	void Awake() {
		
		BuyPanelScript.OnOpenShop += Show;
		BuyPanelScript.OnCloseShop += Hide;
		BottomPanelScript.OnPalettePanelHide += SwitchHide;
		BottomPanelScript.OnPalettePanelShow += SwitchShow;
	}

	void OnDestroy() {

		BuyPanelScript.OnOpenShop -= Show;
		BuyPanelScript.OnCloseShop -= Hide;
		BottomPanelScript.OnPalettePanelHide -= SwitchHide;
		BottomPanelScript.OnPalettePanelShow -= SwitchShow;
	}

	void Start() {
		// Buttons are paired with palettes by their order among the children, so button i shows
		// palette i.
		_buttons = GetComponentsInChildren<PaletteButtonScript>();
	}

	public void Show() {

		// Each button index must exist in the palette list.
		for(int i = 0; i < _buttons.Length; i++) {
			_buttons[i].SetPalette(_data.GetPalettes()[i]);

			// Palettes are matched by name. If none matches, _selectedIndex keeps its previous
			// value, which starts at 0.
			if(_data.GetPalettes()[i].name == _data.GetCurrentPalette().name) {
				_selectedIndex = i;
			}
		}
		OnPaletteChanged(_data.GetPalettes()[_selectedIndex]);
		OnPaletteSelected(_data.GetPalettes()[_selectedIndex]);
		_isVisible = true;

		_opacity.color = _data.GetCurrentPalette().colors[0];
		_animator.SetTrigger("show");
		OnPaletteOpened();
	}

	public void Hide() {

		if(_isVisible) {
			_isVisible = false;

			_opacity.color = _data.GetCurrentPalette().colors[0];
			_animator.SetTrigger("show");
			OnPaletteHidden();
		}

		// This runs even when the shop was already hidden, so listeners fall back from a previewed
		// palette to the current one.
		OnPaletteChanged(_data.GetCurrentPalette());
	}

	public void SwitchShow() {

		if(!_isVisible) {
			_isVisible = true;

			_opacity.color = _data.GetCurrentPalette().colors[0];
			_animator.SetTrigger("switch");
			OnPaletteOpened();
		}
	}

	public void SwitchHide() {

		if(_isVisible) {
			_isVisible = false;

			_opacity.color = _data.GetCurrentPalette().colors[0];
			_animator.SetTrigger("switch");
			OnPaletteHidden();
		}
	}

	public void ButtonClicked(PaletteButtonScript button) {

		// Buttons are found by reference, and a button not in _buttons does nothing.
		for(int i = 0; i < _buttons.Length; i++) {
			if(_buttons[i] == button) {
				_selectedIndex = i;
				OnPaletteChanged(_data.GetPalettes()[_selectedIndex]);
				OnPaletteSelected(_data.GetPalettes()[_selectedIndex]);
				return;
			}
		}
	}

	public void ButtonBuyClicked() {

		// A palette that is already bought is only made current; otherwise a purchase is
		// attempted.
		if(_data.GetPalettes()[_selectedIndex].IsBought()) {

			SetCurrentPalette();
		} else {

			BuyCurrentPalette();
		}
	}

	private void SetCurrentPalette() {

		RowData.SetCurrentPalette(_selectedIndex);
		OnDefaultPaletteSelected(_data.GetPalettes()[_selectedIndex]);
		SFXControllerScript.Instance.Play("selectClick");
	}

	private void BuyCurrentPalette() {

		int coins = PlayerPrefs.GetInt("COINS");
		// A price equal to the balance is allowed: with price 100 and 100 coins, the balance
		// becomes 0.
		if(_data.GetPalettes()[_selectedIndex].price <= coins) {

			PlayerPrefs.SetInt("COINS", coins - _data.GetPalettes()[_selectedIndex].price);
			_data.GetPalettes()[_selectedIndex].Buy();

			int boughtCount = 0;
			for (int i = 0; i < _data.GetPalettes().Count; i++)
			{
			  if(_data.GetPalettes()[i].IsBought())
				boughtCount++;
			}

			OnPaletteBought(_data.GetPalettes()[_selectedIndex]);
			SFXControllerScript.Instance.Play("pay_sqrs");

			// After a purchase the palette also becomes current, as in SetCurrentPalette but
			// without the "selectClick" sound.
			RowData.SetCurrentPalette(_selectedIndex);
			OnDefaultPaletteSelected(_data.GetPalettes()[_selectedIndex]);
		} else {

			// With too few coins only a sound plays, and the balance and selection stay unchanged.
			SFXControllerScript.Instance.Play("color_row");
		}
	}

}
