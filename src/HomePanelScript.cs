/*
 * Drives the home menu, the in-game HUD and the continue offer after a wrong block. A wrong block
 * starts ShowContinueUICoroutine, which shows the coin-priced and ad-based continue buttons while
 * _canContinue is set and otherwise falls through to the score screen. ContinueForCoins and
 * ContinueForAd clear _canContinue, so after one continue the next wrong block goes straight to
 * the score screen. Scores and coins are shared with HudScript through PlayerPrefs keys
 * CurrentScore, BEST and COINS. Menu buttons are tinted from the current palette, skipping the
 * active colour.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.ObjectModel;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class HomePanelScript : MonoBehaviour
{
	public delegate void HudHandler();
	/// <summary>
	/// Every event starts with an empty handler, so raising it never needs a null check.
	/// </summary>
	public static HudHandler OnPlayClicked = () => { };
	public static HudHandler OnEarnCoinsClicked = () => { };
	public static HudHandler OnContinueClicked = () => { };
	public static HudHandler OnRewardAfterAd = () => { };
	public static HudHandler OnLoadMenu = () => { };
	
	[SerializeField]
	RowData _rowData;

	[SerializeField]
	Animator[] _startButtons;
	[SerializeField]
	Animator[] _scoreButtons;
	[SerializeField]
	Animator[] _gameplayUI;
	[SerializeField]
	Animator[] _continueUI;
	[SerializeField]
	CanvasGroup _continuePanel;
	[SerializeField]
	CanvasGroup _menuPanel;
	[SerializeField]
	ButtonBlink _bigButton;

	private Color _currentColor;
	private HudScript _hudScript;
	private SetButtonColor[] _buttons;
	private Animator[] _menuAnimators;

	[SerializeField]
	private ColorManagerScript _colorManager;

	/// <summary>
	/// True while a continue may still be offered in this run; cleared when a continue is taken and
	/// set again by ShowScoreUI, so the next run starts with one continue available.
	/// </summary>
	private bool _canContinue = true;

	/// <summary>
	/// Continue price is _basePrice + floor(_priceMultiplier * score^_pricePower); with these
	/// defaults a score of 25 costs 10 + floor(0.4 * 125) = 60 coins, and a score of 0 costs 10.
	/// </summary>
	[SerializeField]
	int _basePrice = 10;
	[SerializeField]
	float _priceMultiplier = 0.4f;
	[SerializeField]
	float _pricePower = 1.5f;

	[SerializeField]
	private ParticleSystem _confetti;

	[SerializeField]
	private GameObject _bestPrefix;
	[SerializeField]
	private GameObject _bestScore;
	[SerializeField]
	private GameObject _highScore;

	[SerializeField]
	string _rewardedVideoName = "rewardedVideo";

	void Awake()
	{
		// These lookups run once and skip inactive children, so buttons or animators that only
		// appear later are not tinted or toggled.
		_menuAnimators = _menuPanel.GetComponentsInChildren<Animator> ();
		_hudScript = GetComponentInChildren<HudScript> ();
		_buttons = GetComponentsInChildren<SetButtonColor> ();

		// Both handlers react to the same wrong-block event: HideGameplayUI hides the HUD at once
		// only when no continue is left, otherwise ShowContinueUICoroutine hides it later.
		BlockScript.OnWrongBlockChanged += ShowContinueUI;
		BlockScript.OnWrongBlockChanged += HideGameplayUI;

		ColorManagerScript.OnColorChanged += SetColors;

		CountdownScript.OnCountdownStarted += AnimateGameplayUI;

		TutorialScript.OnTutorialStarted += HideMenuPanel;

		BuyPanelScript.OnDelayedOpenShop += HideMenuPanel;
		BuyPanelScript.OnCloseShop += ShowMenuPanel;

		RewardCoinsContainerScript.OnRewardTaken += ShowScoreUIAfterAdReward;
	}

	void Start()
	{
		ShowStartUI (false);
	}

	/// <summary>
	/// The events are static and outlive this object, so every Awake subscription is removed here
	/// to avoid calls into a destroyed panel.
	/// </summary>
	void OnDestroy()
	{
		BlockScript.OnWrongBlockChanged -= ShowContinueUI;
		BlockScript.OnWrongBlockChanged -= HideGameplayUI;
		
		ColorManagerScript.OnColorChanged -= SetColors;
		
		CountdownScript.OnCountdownStarted -= AnimateGameplayUI;
		
		TutorialScript.OnTutorialStarted -= HideMenuPanel;
		
		BuyPanelScript.OnDelayedOpenShop -= HideMenuPanel;
		BuyPanelScript.OnCloseShop -= ShowMenuPanel;
		
		RewardCoinsContainerScript.OnRewardTaken -= ShowScoreUIAfterAdReward;
	}

	/// <summary>
	/// The condition reduces to i &gt; 0 || !isAlsoShowingScore: with three start buttons and
	/// isAlsoShowingScore true, only indices 1 and 2 get "show", leaving start button 0 hidden
	/// beside the score buttons.
	/// </summary>
	public void ShowStartUI(bool isAlsoShowingScore)
	{
		_bigButton.StartColorSwap();

		for (int i = 0; i < _startButtons.Length; i++) {
			if (i > 0 || (i == 0 && !isAlsoShowingScore)) {
				_startButtons [i].SetTrigger ("show");
			}
		}
		OnLoadMenu ();
	}

	/// <summary>
	/// Pending show/hide triggers are cleared first so an unconsumed trigger left by the menu does
	/// not replay after the buttons hide.
	/// </summary>
	public void PlayClick()
	{
		for (int i = 0; i < _startButtons.Length; i++) {
			_startButtons[i].ResetTrigger("show");
			_startButtons[i].ResetTrigger("hide");
		}
		for (int i = 0; i < _scoreButtons.Length; i++) {
			_scoreButtons[i].ResetTrigger("show");
			_scoreButtons[i].ResetTrigger("hide");
		}

		SFXControllerScript.Instance.Play ("button_click");
		_confetti.Stop ();
		HideStartUI ();
		OnPlayClicked ();
	}

	public void EarnCoinsClick()
	{
		SFXControllerScript.Instance.Play ("button_click");
		HideStartUI ();
		// The earn-coins event is raised one second later, after the hide triggers have been set.
		StartCoroutine (WaitForHideUI ());
	}

	IEnumerator WaitForHideUI()
	{
		yield return new WaitForSeconds (1f);

		OnEarnCoinsClicked ();
	}

	public void HideStartUI()
	{
		_bigButton.StopColorSwap();
		// Score buttons are hidden only when they are visible, judged by the CanvasGroup alpha on
		// score button 0, which must therefore carry a CanvasGroup.
		if( _scoreButtons[0].GetComponent<CanvasGroup>().alpha > 0f )
		{
			for (int i = 0; i < _scoreButtons.Length; i++) {
				_scoreButtons [i].SetTrigger ("hide");
			}
		}
		
		for (int i = 0; i < _startButtons.Length; i++) {
			_startButtons[i].SetTrigger("hide");
		}
	}

	/// <summary>
	/// Stores the current colour for SetUIPalette, then retints every cached button and calls
	/// BlinkButton on those flagged to blink.
	/// </summary>
	void SetColors(Color current, Color next)
	{
		_currentColor = current;

		for (int i = 0; i < _buttons.Length; i++) {
			SetUIPalette(_buttons[i].Img, _buttons[i].Size);

			if( _buttons[i]._shouldBlink )
			{
				_buttons[i].BlinkButton();
			}
		}
	}

	public void ShowScoreUI()
	{
		// Re-arms the continue offer for the next run; ShowScoreUIAfterAdReward leaves the flag as
		// it is.
		_canContinue = true;
		ShowMenuPanel ();
		StartCoroutine (ShowScoreUICoroutine ());
	}

	public void ShowScoreUIAfterAdReward(int reward)
	{
		ShowMenuPanel ();
		StartCoroutine (ShowScoreUICoroutine ());
	}

	/// <summary>
	/// Wrong-block overload: acts only after the continue has been used, hiding the continue panel
	/// and the HUD at once because no continue offer will follow.
	/// </summary>
	void HideGameplayUI(BlockScript block)
	{
		if (!_canContinue) {
			_continuePanel.alpha = 0f;
			
			for (int i = 0; i < _gameplayUI.Length; i++) {
				_gameplayUI [i].SetTrigger ("hide");
			}
		}
	}

	/// <summary>
	/// Parameterless overload: swaps the high-score banner back to the normal best-score label and
	/// hides the HUD; ShowContinueUICoroutine calls it when the continue window expires.
	/// </summary>
	void HideGameplayUI()
	{
		_bestScore.SetActive( true );
		_bestPrefix.SetActive( true );
		_highScore.SetActive( false );

		for (int i = 0; i < _gameplayUI.Length; i++) {
			_gameplayUI [i].SetTrigger ("hide");
		}
	}

	void HideMenuPanel()
	{
		_menuPanel.alpha = 0f;
		for (int i = 0; i < _menuAnimators.Length; i++) {
			_menuAnimators[i].enabled = false;
		}
	}

	void ShowMenuPanel()
	{
		// Needs at least two continue animators, each with a SetButtonColor child.
		_continueUI[0].GetComponentInChildren<SetButtonColor> ().StopBlink ();
		_continueUI[1].GetComponentInChildren<SetButtonColor> ().StopBlink ();
		for (int i = 0; i < _menuAnimators.Length; i++) {
			_menuAnimators [i].enabled = true;
		}
		_menuPanel.alpha = 1f;
	}

	void AnimateGameplayUI()
	{
		// Does nothing once the continue has been used.
		if (!_canContinue) 
			return;

		HideMenuPanel ();

		for (int i = 0; i < _gameplayUI.Length; i++) {
			_gameplayUI [i].SetTrigger ("show");
		}
	}

	IEnumerator ShowScoreUICoroutine()
	{
		// Reads CurrentScore written by HudScript; a new best updates BEST, reports it to the
		// leaderboard and shows confetti with the high-score label, while a first-ever score is
		// stored without celebration.
		yield return new WaitForSeconds (0.4f);

		int score = PlayerPrefs.GetInt ("CurrentScore");
		if (PlayerPrefs.HasKey ("BEST")) {
			if (score > PlayerPrefs.GetInt ("BEST")) {
				PlayerPrefs.SetInt ("BEST", score);
				GameCenterScript.SetLeaderboardScore(score);
				_confetti.Play ();
				_bestScore.SetActive( false );
				_bestPrefix.SetActive( false );
				_highScore.SetActive( true );
				SFXControllerScript.Instance.Play("highScore");
			}
		} else {
			PlayerPrefs.SetInt ("BEST", score);
			GameCenterScript.SetLeaderboardScore(score);
		}

		_continuePanel.alpha = 0;

		// Score button 2 gets canDisplay according to whether the rewarded video can be shown
		// right now.
		if (Advertisement.IsReady ( _rewardedVideoName )) {
			_scoreButtons [2].SetBool ("canDisplay", true);
		} else {
			_scoreButtons [2].SetBool ("canDisplay", false);
		}
		for (int i = 0; i < _scoreButtons.Length; i++) {
			_scoreButtons [i].SetTrigger ("show");
		}
		ShowStartUI (true);
	}

	public void SetUIPalette (Image img, int buttonSize)
	{
		// Collects palette colours that differ from the current colour, in palette order: with
		// palette A, B, C, D and current B the array holds A, C, D, and buttonSize 0, 1, 2 picks
		// A, C, D. If the current colour is not in the palette, the first three are used. The
		// palette needs at least four colours; other buttonSize values leave the image untouched.
		Color[] colors = new Color[4];
		
		int counter = 0;
		
		ReadOnlyCollection<Color> collection = _rowData.GetCurrentPalette().colors.AsReadOnly();
		
		for (int i = 0; i < 4; i++) {
			if (_currentColor != collection[i]) {
				colors [counter] = collection[i];
				counter++;
			}
		}

		switch (buttonSize) {
		case 0:
			if(img != null) img.color = colors [0];
			break;
		case 1:
			if(img != null) img.color = colors [1];
			break;
		case 2:
			if(img != null) img.color = colors [2];
			break;
		}
	}

	void ShowContinueUI(BlockScript block)
	{
		StartCoroutine (ShowContinueUICoroutine ());
	}

	/// <summary>
	/// Clears a trigger 0.2 s after it was set, because an Animator keeps an unconsumed trigger and
	/// would fire it on a later transition.
	/// </summary>
	IEnumerator ResetTrigger (Animator anim, String trigger) {
		yield return new WaitForSeconds (0.2f);
		anim.ResetTrigger(trigger);
	}

	IEnumerator ShowContinueUICoroutine()
	{
		if (_canContinue) {
			_continuePanel.alpha = 1;
			// Same price formula as ContinueForCoins.
			int coinsToPay = _basePrice + Mathf.FloorToInt (_priceMultiplier * Mathf.Pow (PlayerPrefs.GetInt ("CurrentScore"), _pricePower));
			
			yield return new WaitForSeconds (0.6f);
			
			SFXControllerScript.Instance.Play ("321");

			// COINS reads as 0 when the key has never been set.
			bool isEnoughCoinsToContinue = PlayerPrefs.GetInt("COINS") >= coinsToPay;

			_continueUI[0].SetBool("hasMoney", isEnoughCoinsToContinue);
			_continueUI[0].GetComponentInChildren<Text>().text = coinsToPay.ToString();

			// With an ad available the ad button blinks; the coin button blinks only when there is
			// no ad and the player can pay.
			if (Advertisement.IsReady (_rewardedVideoName)) {
				_continueUI[1].SetBool("hasMoney", true);
				_continueUI[1].GetComponentInChildren<SetButtonColor>().BlinkButton();
			} else {
				_continueUI[1].SetBool("hasMoney", false);
				if( isEnoughCoinsToContinue ) 
				{
					_continueUI[0].GetComponentInChildren<SetButtonColor>().BlinkButton();
				}
			}

			// ResetTrigger before SetTrigger restarts the show even if one was still pending, and
			// the delayed reset drops it if the animator never consumes it.
			for (int i = 0; i < _continueUI.Length; i++) {
				_continueUI [i].ResetTrigger ("show");
				_continueUI [i].SetTrigger ("show");
				StartCoroutine(ResetTrigger(_continueUI[i], "show"));
			}

			// The player has 0.6 + 2.5 seconds after the wrong block to choose; paying with coins
			// or starting a ready ad stops this coroutine, otherwise the HUD hides and the score
			// screen follows.
			yield return new WaitForSeconds (2.5f);


			HideGameplayUI ();
		} else {
			// No continue is left, so the score screen follows after a short pause.
			yield return new WaitForSeconds (0.1f);
		}

		ShowScoreUI ();
	}

	public void PlayButtonSound()
	{
		SFXControllerScript.Instance.Play ("button_click");
	}
	
	public void PlaySelectButtonSound()
	{
		SFXControllerScript.Instance.Play ("selectClick");
	}

	public void ContinueForAd()
	{
		if(!_canContinue) return;

		HideContinueUI ();
		_canContinue = false;

		if (Advertisement.IsReady (_rewardedVideoName)) {
			// Stopping coroutines keeps ShowContinueUICoroutine from moving on to the score screen
			// while the ad plays; HandleShowResult decides what follows.
			StopAllCoroutines();
			
			SFXControllerScript.Instance.Stop ();
			SFXControllerScript.Instance.Play ("button_click");

			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show ( _rewardedVideoName, options);
		}
	}

	
	public void ContinueForCoins()
	{
		int coinsToPay = _basePrice + Mathf.FloorToInt (_priceMultiplier * Mathf.Pow (PlayerPrefs.GetInt ("CurrentScore"), _pricePower));
		// Returns without effect when the continue is used up or COINS is below the price; e.g. a
		// price of 60 with 59 coins does nothing.
		if(!_canContinue || !(PlayerPrefs.GetInt("COINS") >= coinsToPay )) return;

		GameCenterScript.ReportProgress ((int)GameCenterScript.AchievementType.CONTINUE);

		_canContinue = false;
		// Stops the continue window so it does not fall through to the score screen after payment.
		StopAllCoroutines ();
		int value = PlayerPrefs.GetInt ("COINS");
		value -= coinsToPay;
		PlayerPrefs.SetInt ("COINS",value);
		SFXControllerScript.Instance.Stop ();
		SFXControllerScript.Instance.Play ("pay_sqrs");
		_hudScript.SetCoinText ();
		AfterContinueForCoins ();
	}

	/// <summary>
	/// Clears pending HUD triggers and fires "reset" on gameplay animator 0 so the HUD returns for
	/// the resumed run; pending continue "hide" triggers are cleared too.
	/// </summary>
	void ResetHUDanimatorOnContinueClicked()
	{
		_gameplayUI [0].ResetTrigger("show");
		_gameplayUI [0].ResetTrigger("hide");
		_gameplayUI [0].SetTrigger("reset");
		
		for (int i = 0; i < _continueUI.Length; i++) {
			_continueUI [i].ResetTrigger ("hide");
		}
	}

	void HandleShowResult (ShowResult result)
	{
		// Only a finished ad grants the continue; a skipped or failed ad goes to the score screen,
		// which also re-arms _canContinue. In every case the continue panel ends transparent.
		switch (result) {
			case ShowResult.Finished:
				for (int i = 0; i < _continueUI.Length; i++) {
					_continueUI [i].SetTrigger ("hide");
					StartCoroutine(ResetTrigger(_continueUI[i], "hide"));
				}

				OnContinueClicked ();
				ResetHUDanimatorOnContinueClicked ();
				break;
			case ShowResult.Skipped:
				ShowScoreUI ();
				break;
			case ShowResult.Failed:
				ShowScoreUI ();
				break;
		}

		_continuePanel.alpha = 0f;
	}

	/// <summary>
	/// The first two continue animators pop away and any further ones use the plain hide trigger;
	/// each trigger is cleared again after 0.2 s.
	/// </summary>
	void HideContinueUI()
	{
		for (int i = 0; i < _continueUI.Length; i++) {
			if (i < 2) {
				_continueUI [i].SetTrigger ("pop");
				StartCoroutine(ResetTrigger(_continueUI[i], "pop"));
			} else {
				_continueUI [i].SetTrigger ("hide");
				StartCoroutine(ResetTrigger(_continueUI[i], "hide"));
			}
		}
	}

	/// <summary>
	/// Completes a paid continue: hides the continue buttons and panel, raises OnContinueClicked
	/// (MarkerScript shows its markers on it), then resets the HUD animators.
	/// </summary>
	void AfterContinueForCoins()
	{
		HideContinueUI();
		_continuePanel.alpha = 0f;
		
		OnContinueClicked ();

		ResetHUDanimatorOnContinueClicked ();
	}
}
