/*
 * Switches the serialized light between hard shadows and none whenever the shadow button reports
 * its setting.
 */
using UnityEngine;

public class ShadowTurningScript : MonoBehaviour {
	[SerializeField]
	Light _light;
	
	void Awake(){
		ShadowButtonScript.OnShadowSettingChanged += EnableShadows;
	}
	
	void OnDestroy(){
		ShadowButtonScript.OnShadowSettingChanged -= EnableShadows;
	}
	
	void EnableShadows(bool isOn){
		if(isOn){
			_light.shadows = LightShadows.Hard;
		} else {
			_light.shadows = LightShadows.None;
		}
	}
}
