/*
 * Block variant with a stripe mesh whose colour and z position are set at once or eased over
 * _lerpTime; hitting it raises the colour-change event before reporting a proper block.
 */
using UnityEngine;
using System.Collections;

public class StripesBlockScript : BlockScript 
{
	[SerializeField]
	private MeshRenderer _stripeMesh;

	private IEnumerator _lerpCoroutine;

	public Color StripeColor
	{
		get;
		set;
	}

	public delegate void StripesBlockHandler();
	public static StripesBlockHandler OnColorChanged = () => { };

	public override void Collide (Color current)
	{
		OnColorChanged ();

		// Coins taken before reset of the row, so I need to tell the controlller that player is ok
		BlockScript.OnProperBlockChanged (this);
	}

	public void SetStripes(float height, bool forceLerp)
	{
		// Stopping the running lerp first keeps two coroutines from writing the stripe at the same
		// time.
		if (_lerpCoroutine != null) {
			StopCoroutine(_lerpCoroutine);
		}

		if (forceLerp) {
			_lerpCoroutine = SetStripeCoroutine(height);
			StartCoroutine(_lerpCoroutine);
		} else {
			_stripeMesh.material.color = StripeColor;
			Vector3 oldPos = _stripeMesh.transform.localPosition;
			Vector3 newPos = oldPos;
			newPos.z = height;
			_stripeMesh.transform.localPosition = newPos;
		}
	}

	IEnumerator SetStripeCoroutine(float height)
	{
		float t = 0f;
		
		Vector3 startPos = _stripeMesh.transform.localPosition;
		Vector3 newPos = startPos;
		newPos.z = height;
		
		Color startColor = _stripeMesh.material.color;
		
		// t is clamped to _lerpTime, so the loop ends exactly there; progress is (t / _lerpTime) ^
		// _pow, e.g. with _pow 2 half the time covers a quarter of the way. StripeColor is read
		// each frame, so changing it mid-lerp retargets the colour.
		while(t != _lerpTime) {
			yield return null;

			t = Mathf.Clamp(t + Time.smoothDeltaTime, 0, _lerpTime);
			_stripeMesh.material.color = Color.Lerp(startColor, StripeColor, Mathf.Pow(t / _lerpTime, _pow));
			_stripeMesh.transform.localPosition = Vector3.Lerp(startPos, newPos, Mathf.Pow(t / _lerpTime, _pow));
		}
	}
}
