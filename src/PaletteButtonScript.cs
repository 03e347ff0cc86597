/*
 * One palette entry in the shop: SetPalette fills its swatches and shows a price ribbon for
 * unbought palettes, and shop events then highlight its border when its palette is selected and
 * drop the ribbon once it is bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaletteButtonScript : MonoBehaviour
{
	[SerializeField]
	Image _selectBorder;
	[SerializeField]
	Image[] _paletteImages;
	[SerializeField]
	GameObject _priceRibbon;
	[SerializeField]
	Text _priceText;

	RowData.Palette _palette;
	[SerializeField]
	Color _selectedColor = Color.white;
	[SerializeField]
    Color _unselectColor = Color.black;

    void Awake()
	{
		PaletteShopScript.OnPaletteSelected += CheckSelection;
		PaletteShopScript.OnPaletteBought += CheckAfterBuying;
	}

	void OnDestroy()
	{
		PaletteShopScript.OnPaletteSelected -= CheckSelection;
		PaletteShopScript.OnPaletteBought -= CheckAfterBuying;
	}

	public void SetPalette(RowData.Palette palette)
	{
		_palette = palette;

		if (palette.IsBought ()) {
			_priceRibbon.SetActive( false );
		} else {
			_priceText.text = palette.price.ToString ();
			_priceRibbon.SetActive( true );
		}

		// Each swatch takes the palette colour at its index, so the palette needs at least as many
		// colours as there are swatches.
		for (int i = 0; i < _paletteImages.Length; i++) {
			_paletteImages[i].color = palette.colors[i];
		}
	}

	void CheckSelection(RowData.Palette palette)
	{
		// Palettes are matched by name, not by reference.
		if (_palette.name == palette.name) {
            _selectBorder.color = _selectedColor;
		} else {
            _selectBorder.color = _unselectColor;
		}
	}

	void CheckAfterBuying(RowData.Palette palette)
	{
		if (_palette.name == palette.name) {
			// The ribbon goes only when the names match and this palette reports itself bought.
			if( _palette.IsBought() )
			{
				_priceRibbon.SetActive( false );
			}
		}
	}
}
