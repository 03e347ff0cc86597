/*
 * Turns a serialized EventSystem off when the tutorial finishes, Continue is clicked or the game
 * resumes, and back on when a wrong block change occurs or the game is paused.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class EventSystemCheckerScript : MonoBehaviour {
	[SerializeField]
	EventSystem _system;
	
	void Awake () {
		TutorialScript.OnTutorialFinished += DisableSystem;
		HomePanelScript.OnContinueClicked += DisableSystem;
		
		BlockScript.OnWrongBlockChanged +=  EnableSystem;
		
		BackButtonHandlerScript.OnGamePaused += EnableSystem;
		BackButtonHandlerScript.OnGameUnPaused += DisableSystem;
	}

	void OnDestroy(){
		TutorialScript.OnTutorialFinished -= DisableSystem;
		HomePanelScript.OnContinueClicked -= DisableSystem;
		
		BlockScript.OnWrongBlockChanged -=  EnableSystem;
		
		BackButtonHandlerScript.OnGamePaused -= EnableSystem;
		BackButtonHandlerScript.OnGameUnPaused -= DisableSystem;
	}

	void DisableSystem(){
		_system.enabled = false;
	}

	/// <summary>
	/// The block argument is ignored; this overload exists only to match the wrong-block event's
	/// signature.
	/// </summary>
	void EnableSystem(BlockScript block){
		_system.enabled = true;
	}

	void EnableSystem(){
		_system.enabled = true;
	}
}
