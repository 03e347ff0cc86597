/*
 * Applies the sound setting by muting or unmuting effects at once, while a coroutine fades the
 * music toward 0.9 or 0, one fade at a time.
 */
using UnityEngine;
using System.Collections;

public class SoundsTurningScript : MonoBehaviour {
	[SerializeField]
	AudioSource _audio;
	
	[SerializeField]
	AudioSource _mainTitle;
	float _maxVolume = 0.9f;
	IEnumerator _fadeCoroutine;

	void Awake(){
		SoundButtonScript.OnSoundSettingChanged += EnableSounds;
	}
	
	void OnDestroy(){
		SoundButtonScript.OnSoundSettingChanged -= EnableSounds;
	}

	IEnumerator FadeInMusicCoroutine(){
		// Each frame closes a fraction of the gap to the target; the loop stops within 0.1 of it
		// and the next line snaps to the exact value.
		while(_mainTitle.volume < _maxVolume - 0.1f){
			_mainTitle.volume = Mathf.Lerp(_mainTitle.volume, _maxVolume, Time.deltaTime * 5f);
			yield return null;
		}
		_mainTitle.volume = _maxVolume;
	}

	IEnumerator FadeOutMusicCoroutine(){
		while(_mainTitle.volume > 0.1f){
			_mainTitle.volume = Mathf.Lerp(_mainTitle.volume, 0f, Time.deltaTime * 5f);
			yield return null;
		}
		_mainTitle.volume = 0f;
	}

	void FadeOutMusic(){
		// Stopping the running fade first keeps opposite fades from fighting over the volume.
		if(_fadeCoroutine != null) StopCoroutine(_fadeCoroutine);
		_fadeCoroutine = FadeOutMusicCoroutine();
		StartCoroutine(_fadeCoroutine);
	}

	void FadeInMusic(){
		if(_fadeCoroutine != null) StopCoroutine(_fadeCoroutine);
		_fadeCoroutine = FadeInMusicCoroutine();
		StartCoroutine(_fadeCoroutine);
	}

	void EnableSounds(bool isOn){
		_audio.mute = !isOn;

		if(isOn){
			FadeInMusic();
		} else {
			FadeOutMusic();
		}
	}
}
