/*
 * Subscribes to the color manager's change event and paints this mesh's own material with the
 * current color, ignoring the next one.
 */
using UnityEngine;

public class ColorBackCubeScript : MonoBehaviour {
	Material _m;

	void Awake(){
		_m = GetComponent<MeshRenderer>().material;
		ColorManagerScript.OnColorChanged += ChangeColor;
	}

	void OnDestroy(){
		ColorManagerScript.OnColorChanged -= ChangeColor;
	}

	void ChangeColor(Color current, Color next){
		_m.color = current;
	}
}
