/*
 * Keeps three indices into the current palette of _rowData (the player's current colour, the
 * upcoming colour and the coin colour) and broadcasts them through static delegates when gameplay
 * events move them. Start subscribes to stripe, block and shop events and then applies the
 * defaults. A wrong block advances the colours and re-syncs coins to the new current colour, while
 * a stripe reset points coins at the upcoming colour. Indices only span 0 to 3, so the palette
 * needs at least four colours.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ColorManagerScript : MonoBehaviour 
{
	[SerializeField]
	private RowData _rowData;

	private int _currentColor;
	private int _nextColor;
	private int _coinsColor;

	public Color CurrentColor
	{
		get
		{
			return _rowData.GetCurrentPalette().colors[_currentColor];
		}
	}

	public Color NextColor
	{
		get
		{
			return _rowData.GetCurrentPalette().colors[_nextColor];
		}
	}

	public Color CoinsColor
	{
		get
		{
			return _rowData.GetCurrentPalette().colors[_coinsColor];
		}
	}

	public IList<Color> CurrentColorPalette
	{
		get
		{
			return _rowData.GetCurrentPalette().colors.AsReadOnly();
		}
	}

	public delegate void SimpleColorHandler();
	/// <summary>
	/// The delegates start as empty lambdas so they can be invoked before any listener subscribes.
	/// </summary>
	public static SimpleColorHandler OnColorsInitialized = () => { };

	public delegate void ColorHandler(Color current, Color next);
	public static ColorHandler OnColorChanged = (a,b) => { };

	public delegate void CoinsColorHandler(Color coinsColor);
	public static CoinsColorHandler OnCoinsColorChanged = (a) => { };

	void Start () 
	{
		StripesRowScript.OnStripesReseted += SetCoinsColor;
		StripesBlockScript.OnColorChanged += SetNewColor;
		BlockScript.OnWrongBlockChanged += SetColors;
		PaletteShopScript.OnDefaultPaletteSelected += SetDefaultColors;

		SetDefaultColors (_rowData.GetCurrentPalette ());
	}

	private void SetDefaultColors(RowData.Palette palette){

		_currentColor = 0;
		_nextColor = 3;

		OnColorChanged (CurrentColor, NextColor);

		// OnColorsInitialized fires last, so its listeners see all three colours already set and
		// broadcast.
		_coinsColor = _currentColor;
		OnCoinsColorChanged (CoinsColor);

		OnColorsInitialized ();
	}

	void OnDestroy()
	{
		StripesRowScript.OnStripesReseted -= SetCoinsColor;
		StripesBlockScript.OnColorChanged -= SetNewColor;
		BlockScript.OnWrongBlockChanged -= SetColors;
		PaletteShopScript.OnDefaultPaletteSelected -= SetDefaultColors;
	}

	public void SetNewColor()
	{
		_currentColor = _nextColor;

		// The next colour is drawn from the other three indices, so it always differs from the new
		// current one; e.g. next 3 becomes current and the new next is picked from 0, 1 or 2.
		List<int> possibleColors = new List<int> (new int[]{0,1,2,3});
		possibleColors.Remove (_nextColor);
		_nextColor = possibleColors[Random.Range (0, possibleColors.Count)];

		OnColorChanged (CurrentColor, NextColor);
	}

	public void SetCoinsColor()
	{
		_coinsColor = _nextColor;
		OnCoinsColorChanged (CoinsColor);
	}

	private void SetColors(BlockScript block)
	{
		SetNewColor ();
		_coinsColor = _currentColor;
		OnCoinsColorChanged (CoinsColor);
	}
}
