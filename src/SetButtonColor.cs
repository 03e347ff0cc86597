/*
 * Exposes a button's Image and its serialized size, and makes the image blink in current palette
 * colours. BlinkButton records the present colour, picks the first palette colour that differs
 * from it, and starts BlinkCoroutine; StopBlink halts the coroutine without restoring the colour.
 * With _shouldBlink off, the image alternates between the two colours every 0.2 seconds. With it
 * on, the image fades through the other palette colours in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetButtonColor : MonoBehaviour {

	[SerializeField]
	private int _size;
    [SerializeField]
    private RowData                 _rowData;

	private Color _currentColor;
	private IEnumerator _blinkCoroutine;

	private Image _img;
	public bool _shouldBlink;

	void Awake() {
		_img = GetComponent<Image>();
	}

	public int Size {
		get { return _size; }
	}

	public Image Img {
		get { return _img; }
	}

    public void BlinkButton() {

		_currentColor = _img.color;

		Color[] colors = new Color[4];

		int j = 0;
		var currentPaletteColors = _rowData.GetCurrentPalette().colors.AsReadOnly();
		// Collects the palette entries that differ from the present colour, and only colors[0] is
		// used. If all four match, colors[0] keeps the default Color value.
		for(int i = 0; i < 4; i++) {
			if(_currentColor != currentPaletteColors[i]) {
				colors[j] = currentPaletteColors[i];
				j++;
			}
		}

		if(_img != null) {
			// The previous blink is stopped so only one coroutine drives the image.
			if(_blinkCoroutine != null){
				StopCoroutine(_blinkCoroutine);
				_blinkCoroutine = null;
			}

			_blinkCoroutine = BlinkCoroutine(_currentColor, colors[0]);

			StartCoroutine(_blinkCoroutine);
		}
	}

	public void StopBlink() {

		if(_blinkCoroutine != null) {
			StopCoroutine(_blinkCoroutine);
			_blinkCoroutine = null;
		}
	}

	private IEnumerator BlinkCoroutine(Color c1, Color c2) {

		float interval = 0.2f;

		if(_shouldBlink) {

			yield return new WaitForSeconds(0.1f);
			interval = 0.5f;

			var paletteColors = _rowData.GetCurrentPalette().colors.AsReadOnly();
			// Starting at 3 makes the first increment wrap to colour 0.
			int colorNo = 3;

			while(true) {
				Color startColor = _img.color;
				colorNo++;
				if(colorNo > 3) {
					colorNo = 0;
				}
				Color newColor = paletteColors[colorNo];

				// The palette entry equal to the colour from before blinking is skipped once.
				if(newColor == _currentColor) {
					colorNo++;
					if(colorNo > 3) {
						colorNo = 0;
					}
					newColor = paletteColors[colorNo];
				}

				float t = 0f;
				float lerpTime = 1f;
				while(t < lerpTime) {
					yield return null;
					t = Mathf.Clamp(t + Time.smoothDeltaTime, 0f, lerpTime);
					// Square-root easing changes fast at first: at t 0.25 the fraction is 0.5.
					_img.color = Color.Lerp(startColor, newColor, Mathf.Pow(t / lerpTime, .5f));
				}
			}
		}

		// Reached only when _shouldBlink is false, because the fading loop never exits.
		while(true) {
			_img.color = c1;
			yield return new WaitForSeconds(interval);
			_img.color = c2;
			yield return new WaitForSeconds(interval);
		}
	}
}
