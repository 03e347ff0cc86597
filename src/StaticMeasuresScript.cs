/*
 * Acts as a singleton that scales serialized sizes by the main camera's current view on every
 * call.
 */
using UnityEngine;

public class StaticMeasuresScript : MonoBehaviour {
	static StaticMeasuresScript gInstance = null;
	
	[SerializeField]
	float _blockSize = 1.0f;
	[SerializeField]
	float _shipSize = 1.0f;

	[SerializeField]
	float _coinSize = 1.0f;
	
	public static StaticMeasuresScript Instance{
		get{
			if(gInstance == null){
				gInstance = FindObjectOfType<StaticMeasuresScript>();
			}
			return gInstance;
		}
	}
	
	public float GetBlockSize(){
		Camera c = Camera.main;
		// Example: orthographic size 5 and aspect 0.6 give a visible width of 6, so a _blockSize
		// of 1 yields 2, a third of that width.
		return (_blockSize * c.orthographicSize * 2f * c.aspect)/3.0f;
	}

	public float GetShipSize(){
		Camera c = Camera.main;
		return (_shipSize * c.orthographicSize * c.aspect) / 18.0f;
	}

	public float GetCoinSize(){
		Camera c = Camera.main;
		return (_coinSize * c.orthographicSize * c.aspect) / 4.0f;
	}
}
