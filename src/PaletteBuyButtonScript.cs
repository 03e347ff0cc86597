/*
 * Shop action button whose label reads the select text for a bought palette and the buy text
 * otherwise, refreshed whenever a palette is selected or bought; opening and hiding the palette
 * shop set its animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaletteBuyButtonScript : MonoBehaviour
{
	[SerializeField]
	Text _buttonText;
	[SerializeField]
	Animator _animator;
	[SerializeField]
	string _buyText = "BUY";
	[SerializeField]
	string _selectText = "SELECT";

	void Awake()
	{
		// Both events pass the palette concerned, so one handler serves selection and purchase.
		PaletteShopScript.OnPaletteSelected += SetButtonText;
		PaletteShopScript.OnPaletteBought += SetButtonText;

		PaletteShopScript.OnPaletteOpened += Show;
		PaletteShopScript.OnPaletteHidden += Hide;
	}

	void OnDestroy()
	{
		PaletteShopScript.OnPaletteSelected -= SetButtonText;
		PaletteShopScript.OnPaletteBought -= SetButtonText;
		
		PaletteShopScript.OnPaletteOpened -= Show;
		PaletteShopScript.OnPaletteHidden -= Hide;
	}

	void SetButtonText(RowData.Palette palette)
	{
		if (palette.IsBought ()) {
			_buttonText.text = _selectText;
		} else {
			_buttonText.text = _buyText;
		}
	}

	void Show()
	{
		_animator.SetTrigger ("show");
	}

	void Hide()
	{
		_animator.SetTrigger ("show");
	}
}
