/*
 * Shows and hides the shop panel through its CanvasGroup, keeping the child animators disabled
 * while it is hidden. The delayed variants share one coroutine slot, so a new request cancels a
 * pending one. Opening waits _hideDelay before showing and then raises the open events. Closing
 * raises the close events first and hides only after the delay, which leaves listeners time to
 * animate out.
 */
using System.Collections;
using UnityEngine;

public class BuyPanelScript : MonoBehaviour
{
    public delegate void BuyPanelHandler();

    public static BuyPanelHandler OnOpenShop = () => { };
    public static BuyPanelHandler OnCloseShop = () => { };

    public static BuyPanelHandler OnDelayedOpenShop = () => { };
    public static BuyPanelHandler OnDelayedCloseShop = () => { };

    [SerializeField]
    private CanvasGroup _canvas;

    private IEnumerator _delayedCoroutine;

    private Animator[] _animators;

    [SerializeField]
    private float _hideDelay = .5f;

    private void Awake()
    {
        // Animators are collected once here and stay disabled until Show.
        _animators = GetComponentsInChildren<Animator>();

        for (int i = 0; i < _animators.Length; i++)
            _animators[i].enabled = false;
    }

    public void DelayedHide()
    {
        if (_delayedCoroutine != null)
            StopCoroutine(_delayedCoroutine);

        _delayedCoroutine = DelayedHideCoroutine();
        StartCoroutine(_delayedCoroutine);
    }

    public void DelayedShow()
    {
        if (_delayedCoroutine != null)
            StopCoroutine(_delayedCoroutine);

        _delayedCoroutine = DelayedShowCoroutine();
        StartCoroutine(_delayedCoroutine);
    }

    private IEnumerator DelayedHideCoroutine()
    {
        // If DelayedShow cancels this during its wait, the close events have already fired but the
        // panel is never hidden.
        OnCloseShop();
        OnDelayedCloseShop();
        yield return new WaitForSeconds(_hideDelay);
        Hide();
    }

    private IEnumerator DelayedShowCoroutine()
    {
        yield return new WaitForSeconds(_hideDelay);
        Show();
        OnOpenShop();
        OnDelayedOpenShop();
    }

    public void Show()
    {
        for (int i = 0; i < _animators.Length; i++)
            _animators[i].enabled = true;

        _canvas.alpha = 1;
        _canvas.blocksRaycasts = true;
        _canvas.interactable = true;
    }

    public void Hide()
    {
        _canvas.alpha = 0;
        _canvas.blocksRaycasts = false;
        _canvas.interactable = false;

        for (int i = 0; i < _animators.Length; i++)
            _animators[i].enabled = false;
    }
}
