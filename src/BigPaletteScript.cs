/*
 * Copies the name of each palette selected in the palette shop into a text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BigPaletteScript : MonoBehaviour
{
    [SerializeField]
    private Text _paletteName;

    private void Awake()
    {
        PaletteShopScript.OnPaletteSelected += ChangePalette;
    }

    private void OnDestroy()
    {
        PaletteShopScript.OnPaletteSelected -= ChangePalette;
    }

    private void ChangePalette(RowData.Palette palette)
    {
        _paletteName.text = palette.name;
    }
}
