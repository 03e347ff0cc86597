/*
 * Waits _delay seconds after Start, then loads the scene at build index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SplashScript : MonoBehaviour {
	[SerializeField]
	float _delay = 3.0f;
	
	[SerializeField]
	string _loadLevelName = "menu";
	
	void Start () {
		StartCoroutine(LoadMenu());
	}

	IEnumerator LoadMenu(){
		yield return new WaitForSeconds(_delay);
		SceneManager.LoadScene(1);
	}
}
