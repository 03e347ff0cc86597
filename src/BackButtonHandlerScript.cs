/*
 * Routes the Escape key to close whichever popup is open, checked in a fixed priority order, and
 * otherwise opens a quit dialog that freezes game time. A flag kept from the tutorial, continue
 * and wrong-block events decides whether opening and closing that dialog also raise the static
 * pause and unpause events. Those events therefore fire only between the start or resumption of a
 * run and its end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BackButtonHandlerScript : MonoBehaviour
{
    public static Action OnGamePaused = () => { };
    public static Action OnGameUnPaused = () => { };

    [SerializeField]
    private CanvasGroup _coinPopup, _removeAdsPopup, _restorePopup, _ratePopup, _store, _quitPopup;
    [SerializeField]
    private Button _backFromStoreButton;

    /// <summary>
    /// Set when the tutorial finishes or a continue is clicked, and cleared when a wrong block ends
    /// the run.
    /// </summary>
    private bool _canAlterEventSystem;

    void Awake()
    {
        TutorialScript.OnTutorialFinished += CanAlter;
        HomePanelScript.OnContinueClicked += CanAlter;
        BlockScript.OnWrongBlockChanged += DontAlter;
    }

    private void OnDestroy()
    {
        TutorialScript.OnTutorialFinished -= CanAlter;
        HomePanelScript.OnContinueClicked -= CanAlter;
        BlockScript.OnWrongBlockChanged -= DontAlter;
    }

    private void CanAlter()
    {
        _canAlterEventSystem = true;
    }

    private void DontAlter(BlockScript block)
    {
        _canAlterEventSystem = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A group counts as open only when its alpha is exactly 1, and only the first open one
            // in this order is handled per key press.
            if (_coinPopup.alpha == 1)
            {
                _coinPopup.GetComponent<Animator>().SetTrigger("show");
                SFXControllerScript.Instance.Play("button_click");
            }
            else if (_removeAdsPopup.alpha == 1)
            {
                _removeAdsPopup.GetComponent<Animator>().SetTrigger("show");
                SFXControllerScript.Instance.Play("button_click");
            }
            else if (_restorePopup.alpha == 1)
            {
                _restorePopup.GetComponent<Animator>().SetTrigger("show");
                SFXControllerScript.Instance.Play("button_click");
            }
            else if (_ratePopup.alpha == 1)
            {
                _ratePopup.GetComponent<Animator>().SetTrigger("show");
                SFXControllerScript.Instance.Play("button_click");
            }
            else if (_store.alpha == 1)
            {
                // The store closes through its own back button, so that button's listeners run
                // just as if it had been tapped.
                _backFromStoreButton.onClick.Invoke();
            }
            else if (_quitPopup.alpha == 1)
            {
                CancelQuitGame();
            }
            else
            {
                if (_canAlterEventSystem)
                    OnGamePaused();

                _quitPopup.GetComponent<Animator>().SetTrigger("show");
                // Setting timeScale to 0 stops scaled-time movement and WaitForSeconds timers
                // until CancelQuitGame sets it back to 1.
                Time.timeScale = 0;
                
                SFXControllerScript.Instance.Play("button_click");
            }
        }
    }

    public void QuitGame()
    {
        Application.Quit();
        SFXControllerScript.Instance.Play("button_click");
    }

    public void CancelQuitGame()
    {
        if (_canAlterEventSystem)
            OnGameUnPaused();

        Time.timeScale = 1;
        // The same "show" trigger that opened the dialog is fired again to close it.
        _quitPopup.GetComponent<Animator>().SetTrigger("show");

        SFXControllerScript.Instance.Play("button_click");
    }
}
