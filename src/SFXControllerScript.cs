/*
 * Acts as a singleton sound player. On first access the Instance getter finds the scene's
 * controller and fills a key-to-clip dictionary from the serialized pairs. Play re-enables the
 * effect source and plays a clip by key, and Stop silences effects by disabling that source. Music
 * runs on a separate source with its own play and pause.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SFXControllerScript : MonoBehaviour {

	static SFXControllerScript gInstance = null;
	[SerializeField]
	AudioSource _audioSource;
	[SerializeField]
	AudioSource _mainTitle;
	
	[System.Serializable]
	public class AudioKeyValue{
		public string key;
		public AudioClip value;
	}

	[SerializeField]
	AudioKeyValue[] _items;
	Dictionary<string, AudioClip> _audioMap = new Dictionary<string, AudioClip>();

	public static SFXControllerScript Instance{
		get{
			if(gInstance == null){
				gInstance = FindObjectOfType<SFXControllerScript>();
					foreach(AudioKeyValue i in gInstance._items){
						if(gInstance._audioMap.ContainsKey(i.key)){
							Debug.LogError("Istnieja dwa itemy o tym samym kluczu " + i.key);
						}	
						// A duplicate key is only logged; the later pair overwrites the earlier
						// clip.
						gInstance._audioMap[i.key] = i.value;
					}
			}
			return gInstance;
		}
	}

	public void Play(string key){
		if(!_audioSource.enabled){
			_audioSource.enabled = true;
		}
		// An unknown key makes the dictionary indexer throw KeyNotFoundException.
		_audioSource.PlayOneShot(_audioMap[key]);
	}

	public void Stop(){
		_audioSource.enabled = false;
	}

	public void Start(){
		if(Instance == this)
		_mainTitle.Play(); //starting music
	}

	public void PlayMusic(){
		_mainTitle.Play();
	}

	public void PauseMusic(){
		_mainTitle.Pause();
	}
	
	public void Awake(){
		if(Instance != this){
			Debug.LogError("Powinna istniec tylko jedna instancja SFXController'a");
		}
		if(FindObjectsOfType(GetType()).Length > 1){
			Destroy(gameObject);
		}
	}
	
	public void Destroy(){ 
		gInstance = null;
	}

	
}
