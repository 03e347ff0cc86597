/*
 * Toggles the sound setting stored in PlayerPrefs. Start shows the matching icon and broadcasts
 * the stored value, and Trigger flips, saves, redraws and broadcasts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonScript : MonoBehaviour {
	public delegate void SoundHandler(bool isOn);
	
	public static SoundHandler OnSoundSettingChanged = delegate{};

	public static readonly string SOUND_SETTINGS = "sounds";
	
	[SerializeField]
	Image _image;
	[SerializeField]
	Sprite _on;
	[SerializeField]
	Sprite _off;

	void Start(){
		bool sounds = GetSoundSetting();
		if(sounds){
			_image.sprite = _on;
		} else {
			_image.sprite = _off;
		}
		
		OnSoundSettingChanged(sounds);
	}

	public void Trigger(){
		bool isOn = !GetSoundSetting();
		SetSoundSetting(isOn);
		
		if(isOn){
			_image.sprite = _on;
		} else {
			_image.sprite = _off;
		}
		
		OnSoundSettingChanged(isOn);
	}

	public static bool GetSoundSetting(){
		// With no saved value, sound counts as on; a stored 1 means on and any other value means
		// off.
		if(!PlayerPrefs.HasKey(SOUND_SETTINGS)){
			return true;
		}
		return PlayerPrefs.GetInt(SOUND_SETTINGS) == 1 ? true : false;
	}

	public static void SetSoundSetting(bool isOn){
		if(isOn){
			PlayerPrefs.SetInt(SOUND_SETTINGS, 1);
		} else {
			PlayerPrefs.SetInt(SOUND_SETTINGS, 0);
		}
	}
}
