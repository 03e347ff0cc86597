/*
 * Flashes a translucent white sprite on the row of each correctly changed block, restarting the
 * flash if another block arrives mid-fade.
 */
using UnityEngine;
using System.Collections;

public class WhiteRowBlink : MonoBehaviour {
	IEnumerator _blinkCoroutine;
	SpriteRenderer _sprite;
	Color _white;
	Color _clear;

	void Awake(){
		_white = new Color(1f,1f,1f,0.4f);
		_clear = new Color(1f,1f,1f,0f);
		BlockScript.OnProperBlockChanged += BlinkRow;
		_sprite = GetComponent<SpriteRenderer>();
	}

	void OnDestroy(){
		BlockScript.OnProperBlockChanged -= BlinkRow;
	}

	void BlinkRow(BlockScript block){
		if(_blinkCoroutine != null){
			StopCoroutine(_blinkCoroutine);
			_blinkCoroutine = null;
		}
		_blinkCoroutine = BlinkRowCoroutine(block);
		StartCoroutine(_blinkCoroutine);
	}

	IEnumerator BlinkRowCoroutine(BlockScript block){
		float _lerpTime = 0.4f;
		float t = 0f;
		
		// Clamping lands t exactly on 0.4, which ends this equality loop. The square-root curve
		// fades fast early: halfway, at 0.2 s, alpha is already about 0.4 × (1 − 0.71) ≈ 0.12. The
		// sprite also follows the block's height every frame.
		while(t!=_lerpTime){
			yield return null;
			transform.position = new Vector3(transform.position.x, block.transform.position.y, transform.position.z);
			t = Mathf.Clamp(t + Time.smoothDeltaTime, 0f, _lerpTime);
			_sprite.color = Color.Lerp (_white, Color.clear, Mathf.Pow(t/_lerpTime, 0.5f));
		}
		_blinkCoroutine = null;
	}
}
