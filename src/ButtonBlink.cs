/*
 * While blinking is on, makes a button's image step through the first four colours of the current
 * palette every half second. It skips the colour the colour manager last reported as current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonBlink : MonoBehaviour
{
    [SerializeField]
    private RowData _rowData;

    private Color _currentColor;
    private Image _img;

    private bool _lerp = false;

    private void Awake()
    {
        _img = GetComponent<Image>();
        ColorManagerScript.OnColorChanged += SetColors;
    }

    private void OnDestroy()
    {
        ColorManagerScript.OnColorChanged -= SetColors;
    }

    void SetColors(Color current, Color next)
    {
        _currentColor = current;
    }

    public void StartColorSwap()
    {
        _lerp = true;
        StopAllCoroutines();
        StartCoroutine(StartScreenColorLerp());
    }

    public void StopColorSwap()
    {
        // Clearing the flag ends the loop only after its current half-second wait, so one more
        // colour is still applied.
        _lerp = false;
    }

    private IEnumerator StartScreenColorLerp()
    {
        yield return new WaitForSeconds(.1f);

        var colors = _rowData.GetCurrentPalette().colors.AsReadOnly();

        // Starting at 3 makes the first increment wrap to 0, so index 0 is the first colour tried.
        int colorNo = 3;

        while (_lerp)
        {
            Color startColor = _img.color;

            colorNo++;

            if (colorNo > 3)
                colorNo = 0;

            Color newColor = colors[colorNo];

            // Only one skip is made, and the index still wraps, so it stays within 0–3.
            if (newColor == _currentColor)
            {
                colorNo++;
                
                if (colorNo > 3)
                    colorNo = 0;

                newColor = colors[colorNo];
            }
            
            yield return new WaitForSeconds(0.5f);

            _img.color = newColor;

        }
    }
}
