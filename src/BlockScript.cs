/*
 * A single coloured block whose cube child is moved along local z and recoloured to DefaultColor,
 * either at once or eased over time. On a collision it compares the incoming colour with its own
 * and raises a static event that other systems, such as BoardScript, listen to.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(OffscreenCheckerScript))]
public class BlockScript : MonoBehaviour {
	[SerializeField]
	private MeshRenderer _cubeMesh;

	public delegate void BlockHandler (BlockScript block);
	/// <summary>
	/// The no-op defaults let these events be raised even when nothing has subscribed.
	/// </summary>
	public static BlockHandler OnProperBlockChanged = (BlockScript a) => {};
	public static BlockHandler OnWrongBlockChanged = (BlockScript a) => {};

	protected OffscreenCheckerScript _offscreen;
	private IEnumerator _lerpCoroutine;
	[SerializeField]
	protected float _lerpTime = 0.3f;
	[SerializeField]
	protected float _pow = 0.5f;

	public Color DefaultColor { get; set; }
	public OffscreenCheckerScript OffscreenChecker { get { return _offscreen; } }
	public bool EnableCollisions { get; set; }

	/// <summary>
	/// It registers with CollisionManagerScript and scales to the block size, so both singletons
	/// must exist before any block wakes.
	/// </summary>
	void Awake () {
		_offscreen = GetComponent<OffscreenCheckerScript>();
		CollisionManagerScript.Instance.RegisterBlock(this);
		transform.localScale = Vector3.one * StaticMeasuresScript.Instance.GetBlockSize();
	}

	/// <summary>
	/// The check uses exact Color equality. A wrong match raises OnWrongBlockChanged, which makes
	/// BoardScript stop and hide the board.
	/// </summary>
	public virtual void Collide (Color current) {
		if(current == DefaultColor) {
			OnProperBlockChanged(this);
		} 
		else {
			OnWrongBlockChanged(this);
		}
	}

	public void Move (Vector3 position) {		
		transform.localPosition = position;
	}

	public void Move (float delta) {		
		Vector3 pos = transform.localPosition;
		pos.x += delta;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Any running ease is stopped first so two coroutines never drive the same cube. Without
	/// forceLerp, the colour and z snap at once.
	/// </summary>
	public virtual void SetCube (float height, bool forceLerp) {
		if(_lerpCoroutine != null) {
			StopCoroutine(_lerpCoroutine);
		}
		if(forceLerp) {			
			_lerpCoroutine = SetCubeCoroutine(height);
			StartCoroutine(_lerpCoroutine);
		} 
		else {
			_cubeMesh.material.color = DefaultColor;
			Vector3 oldPos = _cubeMesh.transform.localPosition;
			Vector3 newPos = oldPos;
			newPos.z = height;
			_cubeMesh.transform.localPosition = newPos;
		}
	}

	private IEnumerator SetCubeCoroutine (float height) {
		float t = 0;
		Vector3 startPos = _cubeMesh.transform.localPosition;
		Vector3 newPos = startPos;
		newPos.z = height;
		Color startColor = _cubeMesh.material.color;
		// Clamping makes t land exactly on _lerpTime, so the != test ends the loop. With _lerpTime
		// 0 the loop never runs and nothing is changed. With _pow 0.5, halfway through
		// (t/_lerpTime 0.5) the blend is about 0.71, so the motion eases out.
		while (t != _lerpTime) {
			yield return null;
			t = Mathf.Clamp(t + Time.smoothDeltaTime, 0, _lerpTime);
			_cubeMesh.material.color = Color.Lerp(startColor, DefaultColor, Mathf.Pow(t / _lerpTime, _pow));
			_cubeMesh.transform.localPosition = Vector3.Lerp(startPos, newPos, Mathf.Pow(t / _lerpTime, _pow));
		}
	}

	public bool IsOffscreenX () {
		return OffscreenChecker.IsOffscreenX();
	}
}
