/*
 * Abstract base for one horizontal row of the board. BoardScript moves rows vertically with Move,
 * recycles them with Reset and fades them with HideLerp and ShowLerp. Subclasses supply colouring
 * and per-frame behaviour.
 */
using UnityEngine;

public abstract class ARowScript : MonoBehaviour {
	/// <summary>
	/// It is static, so one value is shared by every row instance.
	/// </summary>
	protected static ARowScript _currentRow;
	protected Color _currentColor;
	protected Color _nextColor;
	[SerializeField]
	protected RowData _rowData;

	public bool EnableMovement { get; set; }
	public bool EnableMovementByPlayer { get; set; }

	public void Move (Vector3 position) {
		transform.localPosition = position;
	}

	/// <summary>
	/// This changes only the local y, since rows scroll vertically. BlockScript.Move(float) shifts
	/// along x instead.
	/// </summary>
	public void Move (float delta) {
		Vector3 pos = transform.localPosition;
		pos.y += delta;
		transform.localPosition = pos;
	}

	public void SetColors (Color current, Color next) {
		_currentColor = current;
		_nextColor = next;
	}

	/// <summary>
	/// BoardScript passes (true, true) for the two lowest rows and (false, true) for the rest when
	/// showing the board, and (false, false) when moving the lowest row to the top.
	/// </summary>
	public abstract void Reset (bool colorAsPlayer, bool init);

	public abstract void RowMovement ();

	public abstract void HideLerp ();
	public abstract void ShowLerp ();

	/// <summary>
	/// BoardScript checks this on the lowest row each frame to decide whether to recycle it.
	/// </summary>
	public abstract bool IsOffscreenY ();
}
