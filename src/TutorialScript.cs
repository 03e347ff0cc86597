/*
 * Runs a three-screen tutorial once per install. On Play or Continue it waits half a second. If
 * PlayerPrefs records the tutorial as shown, it just reports it finished; otherwise it enables the
 * child animators, shows the canvas, marks the tutorial shown and opens the first screen. Each
 * later screen is reached by a public call that hides the current panels and, after half a second,
 * shows the next ones and announces the screen index. HideThirdPanel ends the sequence and raises
 * OnTutorialFinished.
 */
using UnityEngine;
using System.Collections;

public class TutorialScript : MonoBehaviour {

	public delegate void TutorialScreenHandler(int index);
	public delegate void TutorialHandler();

	public static TutorialScreenHandler OnTutorialScreen = delegate {};
	public static TutorialHandler OnTutorialFinished = delegate {};
	public static TutorialHandler OnTutorialStarted = delegate {};
	public static TutorialHandler OnTutorialFinishedInteractivePart = delegate {};

	[SerializeField]
	CanvasGroup _canvas;
	[SerializeField]
	ShipInstanceScript _shipScript;
	[SerializeField]
	Animator[] _tutPanels1;
	[SerializeField]
	Animator[] _tutPanels2;
	[SerializeField]
	Animator[] _tutPanels3;
	[SerializeField]
	Animator _thumbsAC;

	PlayerPositionScript _playerPos;
	Animator[] _animators;

	void Awake(){
		// Child animators stay disabled and the canvas transparent until the tutorial actually
		// plays.
		_animators = GetComponentsInChildren<Animator>();
		_canvas.alpha = 0;
		for(int i = 0; i<_animators.Length; i++){
			_animators[i].enabled = false;
		}

		HomePanelScript.OnPlayClicked += Play;
		HomePanelScript.OnContinueClicked += Play;
	}

	void OnDestroy(){
		HomePanelScript.OnPlayClicked -= Play;
		HomePanelScript.OnContinueClicked -= Play;
	}

	public void Play(){
		StartCoroutine(PlayCoroutine());
	}

	IEnumerator PlayCoroutine(){
		yield return new WaitForSeconds(0.5f);
		if(PlayerPrefs.HasKey("TutorialShowed")){
			OnTutorialFinished();
			_thumbsAC.enabled = false;
		} else { //play
			for(int i = 0; i<_animators.Length; i++){
				_animators[i].enabled = true;
			}
			
			_canvas.alpha = 1;
			
			OnTutorialStarted();
			
			// The tutorial is marked as shown when it starts, so quitting midway still skips it
			// next time.
			PlayerPrefs.SetInt("TutorialShowed", 1);
			
			ShowFirstPanel();
		}
	}

	void ShowFirstPanel(){
		OnTutorialScreen(0);
		for(int i = 0; i<_tutPanels1.Length; i++){
			_tutPanels1[i].SetTrigger("show");
		}
	}

	public void ShowSecondPanel(){
		for(int i = 0; i<_tutPanels1.Length; i++){
			_tutPanels1[i].SetTrigger("hide");
		}
		StartCoroutine(SecondPanelDelay());
	}

	IEnumerator SecondPanelDelay(){
		yield return new WaitForSeconds(0.5f);
		OnTutorialScreen(1);
		for(int i = 0; i<_tutPanels2.Length; i++){
			_tutPanels2[i].SetTrigger("show");
		}
	}

	public void ShowThirdPanel(){
		OnTutorialFinishedInteractivePart();
		// The player position script is read from the ship script at this point rather than cached
		// earlier.
		_playerPos = _shipScript._playerPosScript;
		_playerPos.ResetPositionAfterTutorial();
		for(int i = 0; i<_tutPanels2.Length; i++){
			_tutPanels2[i].SetTrigger("hide");
		}
		StartCoroutine(ThirdPanelDelay());
	}

	IEnumerator ThirdPanelDelay(){
		yield return new WaitForSeconds(0.5f);
		OnTutorialScreen(2);
		for(int i = 0; i<_tutPanels3.Length; i++){
			_tutPanels3[i].SetTrigger("show");
		}
	}

	public void HideThirdPanel(){
		for(int i = 0; i<_tutPanels3.Length; i++){
			_tutPanels3[i].SetTrigger("hide");
		}
		StartCoroutine(StartDelay());
	}

	IEnumerator StartDelay(){
		yield return new WaitForSeconds(0.5f);
		_canvas.alpha = 0;
		for(int i = 0; i<_animators.Length; i++){
			_animators[i].enabled = false;
		}
		
		OnTutorialFinished();
		_thumbsAC.enabled = false;
	}
}
