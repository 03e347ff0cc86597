/*
 * Counts app sessions in PlayerPrefs and shows a rate-me popup through an Animator trigger. Each
 * resume from pause adds one session. When a scene loads right after build index 2, the popup is
 * still allowed and the count exceeds _showEachSessions, a coroutine waits one second, resets the
 * count and shows it. The button handlers and native callbacks open the store page or clear the
 * stored permission flag, which stops these automatic offers.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Runtime.InteropServices;

public class NativeRateMeScript : MonoBehaviour {
    [DllImport("__Internal", EntryPoint = "_RateMe")]
    static extern void _RateMe( string title, string body, string cancelLabel, string firstLabel, string secondLabel);
    
    int _prevscene;
    int _currscene;
	
	[SerializeField]
	Animator _rateMePopup;
    
	[SerializeField]
	int _showEachSessions = 5;
	
	string title = "Would you like to rate this game?";
    string body = string.Empty;
    string cancelBtn = "Don't ask";
    string rateMeBtn = "Rate now";
    string laterBtn = "Maybe later";
	string rateMeLabel = "Rate now";
	
	static string AppleId = "YOUR_APPLE_APP_ID";
	static string GooglePlayId = "YOUR_GOOGLE_PLAY_APP_ID";
	
	/// <summary>
	/// User sessions count.
	/// </summary>
	public int CurrentSession {
		// A missing key reads as 0, so a fresh install starts at session zero.
		get{ return PlayerPrefs.HasKey("ratemesession") ? PlayerPrefs.GetInt("ratemesession") : 0;}
		set{ PlayerPrefs.SetInt("ratemesession", value); }
	}
	
	/// <summary>
	/// Able to show Rate me popup.
	/// </summary>
	public bool CanShowPopup {
		// The flag is stored inverted: 1 forbids showing, while 0 or a missing key allows it. The
		// setter writes 0 for true and 1 for false.
		get{ return PlayerPrefs.HasKey("canshowrateme") ? PlayerPrefs.GetInt("canshowrateme") == 1 ? false : true : true;}
		set{ PlayerPrefs.SetInt("canshowrateme", value ? 0 : 1); }
	}
	
	/// <summary>
	/// Gets the Google Play App Id.
	/// </summary>
	public static string GetAppId{
		get{
			return GooglePlayId;
		}
	}
	
	void OnApplicationPause(bool pauseStatus){
		if(!pauseStatus){
			CurrentSession++;
		}
	}

	void OnLevelWasLoaded(int level){
		_prevscene = _currscene;
		_currscene = level;
		// Example: with _showEachSessions at 5, the popup is scheduled only once the count reaches
		// 6, and only when leaving scene index 2.
		if(CanShowPopup && _prevscene == 2 && CurrentSession > _showEachSessions){
			StartCoroutine(RatemeCoroutine());
		}
	}

	IEnumerator RatemeCoroutine(){
		yield return new WaitForSeconds(1f);
		// The count is reset before showing, so answering "later" waits for another full run of
		// sessions.
		CurrentSession = 0;
		RateMe();
	}

	void OnEnable(){
		RateMeScript.OnRateMeClicked += RateMe;
	}

	void OnDisable(){
		RateMeScript.OnRateMeClicked -= RateMe;
	}

	void RateMeCallback(string callbackValue){
		// The native dialog must return the button index as text; int.Parse throws on anything
		// non-numeric.
		int btnIndex = int.Parse(callbackValue);
		switch(btnIndex){
			case 0: // rate
				if(Application.platform == RuntimePlatform.IPhonePlayer){
					if(SystemInfo.operatingSystem.Contains("OS 6.")){
						Application.OpenURL(string.Format("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id={0}", GetAppId));
					} else {
						Application.OpenURL(string.Format("itms-apps://itunes.apple.com/app/id{0}", GetAppId));
					}
				}
				CanShowPopup = false;
				break;
			case 1: // later
				
				break;
			case 2: // cancel pressed
				CanShowPopup = false;
				break;
			default:
				
				break;
		}
	}

	void OnAlertFinish(string clickedBtn) {
		// Matches the returned label against the button texts, so editing rateMeBtn or cancelBtn
		// changes which answers are recognized.
		if (clickedBtn == rateMeBtn) {
			Application.OpenURL("market://details?id=" + GetAppId);
			CanShowPopup = false;
		} else if (clickedBtn == cancelBtn) {
			CanShowPopup = false;
		}
	}

	public void RateMeButton(){
		Application.OpenURL("market://details?id=" + GetAppId);
		CanShowPopup = false;
		_rateMePopup.SetTrigger("show");
	}
	public void CancelButton(){
		CanShowPopup = false;
		_rateMePopup.SetTrigger("show");
	}
	public void LaterButton(){
		_rateMePopup.SetTrigger("show");
	}

	public void RateMe(){
		_rateMePopup.SetTrigger("show");
	}
}
