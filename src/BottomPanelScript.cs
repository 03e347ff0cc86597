/*
 * Drives the shop's bottom tab bar, where button 1 selects the ship panel and button 2 the palette
 * panel. Switching tabs sets the button animator triggers and reports the selected button's
 * transform. It also blocks input on the canvas for the delay, raising the hide event for the old
 * panel at once and the show event for the new one halfway through. The bar appears and disappears
 * with the shop's delayed open and close events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BottomPanelScript : MonoBehaviour
{
    public delegate void BottomPanelHandler(Transform transform);
    public delegate void SimpleBottomPanelHandler();
    public static SimpleBottomPanelHandler OnShipPanelShow = () => { };
    public static SimpleBottomPanelHandler OnShipPanelHide = () => { };
    public static SimpleBottomPanelHandler OnPalettePanelShow = () => { };
    public static SimpleBottomPanelHandler OnPalettePanelHide = () => { };
    public static BottomPanelHandler OnPanelChanged = (a) => { };

    [SerializeField]
    private Animator[] _buttonAnimators;
    [SerializeField]
    private CanvasGroup _canvas;

    private IEnumerator _blockCoroutine;
    [SerializeField]
    private float _blockDelay = 1;

    /// <summary>
    /// Index into _buttonAnimators; 2, the palette tab, is the default and is restored by every
    /// Show.
    /// </summary>
    private int _currentSelected = 2;

    private void Awake()
    {
        BuyPanelScript.OnDelayedOpenShop += Show;
        BuyPanelScript.OnDelayedCloseShop += Hide;
    }

    private void OnDestroy()
    {
        BuyPanelScript.OnDelayedOpenShop -= Show;
        BuyPanelScript.OnDelayedCloseShop -= Hide;
    }

    public void Show()
    {
        _currentSelected = 2;

        // Every button gets "show" except the selected one, which gets "select".
        for (int i = 0; i < _buttonAnimators.Length; i++)
        {
            if (i == _currentSelected)
                _buttonAnimators[i].SetTrigger("select");
            else
                _buttonAnimators[i].SetTrigger("show");
        }

        OnPanelChanged(_buttonAnimators[_currentSelected].transform);
    }

    public void Hide()
    {
        for (int i = 0; i < _buttonAnimators.Length; i++)
            _buttonAnimators[i].SetTrigger("hide");
    }

    public void SelectShipPanel()
    {
        _currentSelected = 1;
        OnPanelChanged(_buttonAnimators[_currentSelected].transform);

        _buttonAnimators[1].SetTrigger("select");
        _buttonAnimators[2].SetTrigger("show");

        // Only the latest block coroutine runs, so input returns _blockDelay seconds after the
        // last tab switch, not the first.
        if (_blockCoroutine != null)
            StopCoroutine(_blockCoroutine);

        _blockCoroutine = BlockCoroutine();
        StartCoroutine(_blockCoroutine);

        StartCoroutine(DelayedEvents(OnPalettePanelHide, OnShipPanelShow));
    }

    public void SelectPalettePanel()
    {
        _currentSelected = 2;
        OnPanelChanged(_buttonAnimators[_currentSelected].transform);

        _buttonAnimators[1].SetTrigger("show");
        _buttonAnimators[2].SetTrigger("select");

        if (_blockCoroutine != null)
            StopCoroutine(_blockCoroutine);

        _blockCoroutine = BlockCoroutine();
        StartCoroutine(_blockCoroutine);

        StartCoroutine(DelayedEvents(OnShipPanelHide, OnPalettePanelShow));
    }

    private IEnumerator DelayedEvents(SimpleBottomPanelHandler firstEvent, SimpleBottomPanelHandler secondEvent)
    {
        firstEvent();
        // With the default delay of 1, the new panel's show event fires 0.5 s after the old
        // panel's hide event.
        yield return new WaitForSeconds(_blockDelay / 2);
        secondEvent();
    }

    private IEnumerator BlockCoroutine()
    {
        _canvas.interactable = false;
        yield return new WaitForSeconds(_blockDelay);
        _canvas.interactable = true;
    }
}
