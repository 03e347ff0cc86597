/*
 * Tints one UI Image with a colour from the current palette and blends to it over time whenever
 * the palette shop reports a palette change or the bottom panel switches. Static events are hooked
 * in Awake and removed in OnDestroy, and both paths end in BlendColor. When this object's parent
 * is the active panel, SelectAsPanel shifts the chosen colour by one slot. ClickBlink flashes
 * palette colour 3 for 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PaletteColorChangerScript : MonoBehaviour {

	[SerializeField]
	private Image _image;
	[SerializeField]
	private float _blendTime = 0.5f;
	[SerializeField]
	private int _colorIndex = 0;
	private bool _isSelectedAsPanel = false;

	/// <summary>
	/// Kept so a new blend can stop the running one; otherwise two coroutines would fight over the
	/// image colour.
	/// </summary>
	private IEnumerator _blendCoroutine;
	private RowData.Palette _currentPalette;

	// Use this for initialization
	void Awake() {
		BottomPanelScript.OnPanelChanged += SelectAsPanel;
		PaletteShopScript.OnPaletteChanged += BlendColor;
	}

	void OnDestroy() {

		BottomPanelScript.OnPanelChanged -= SelectAsPanel;
		PaletteShopScript.OnPaletteChanged -= BlendColor;
	}

	public void ClickBlink() {
		StartCoroutine(BlinkCoroutine());
	}

	private void SelectAsPanel(Transform t) {

		// Selected means the panel that just changed is this object's parent.
		bool selected = (t == transform.parent);

		// A re-blend happens only when the selection flips; when it stays the same, only the flag
		// is refreshed.
		if(_isSelectedAsPanel && !selected) {
			_isSelectedAsPanel = false;
			BlendColor(_currentPalette);
		} else if(!_isSelectedAsPanel && selected) {
			_isSelectedAsPanel = true;
			BlendColor(_currentPalette);
		} else {
			_isSelectedAsPanel = selected;
		}
	}

	private void BlendColor(RowData.Palette palette) {

		_currentPalette = palette;

		if(_blendCoroutine != null) {
			StopCoroutine(_blendCoroutine);
		}
		
		int colorIndex = _colorIndex;
		if(_isSelectedAsPanel) {
			// The shift wraps within four palette colours: with _colorIndex 3 and the panel
			// selected, (3 + 1) % 4 gives colour 0.
			colorIndex = (_colorIndex + 1) % 4;
		}

		_blendCoroutine = BlendCoroutine(palette.colors[colorIndex]);
		StartCoroutine(_blendCoroutine);
	}

	private IEnumerator BlendCoroutine(Color to) {

		Color from = _image.color;
		float t = 0f;

		// Clamp makes t land exactly on _blendTime, so the loop ends with a lerp fraction of 1 and
		// the exact target colour. With a _blendTime of 0 the loop never runs and the colour is
		// left as it was.
		while(t != _blendTime) {
			yield return null;
			t = Mathf.Clamp(t + Time.smoothDeltaTime, 0f, _blendTime);
			_image.color = Color.Lerp(from, to, t / _blendTime);
		}
	}

	private IEnumerator BlinkCoroutine() {

		Color start = _image.color;
		_image.color = _currentPalette.colors[3];

		yield return new WaitForSeconds(.1f);
		// Restores the colour that was captured before the flash.
		_image.color = start;
	}
}
