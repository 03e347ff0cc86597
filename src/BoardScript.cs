/*
 * Drives the scrolling board. It stacks the child rows from the bottom of the orthographic camera
 * and moves them down each LateUpdate at base speed times the current multiplier. It sorts them by
 * height and moves the lowest row to the top once it is off screen. Static events from the
 * tutorial, countdown, colour manager, blocks, speed controller and home panel switch it between
 * shown, moving, stopped and continuing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoardScript : MonoBehaviour {
	[SerializeField]
	private float _movementSpeed = 0.5f;
	[SerializeField]
	private float _continueLerpTime = 1f;
	/// <summary>
	/// The rows are kept sorted lowest first while moving, and put back in hierarchy order by
	/// HideBoard.
	/// </summary>
	private List<ARowScript> _rows;
	private float _topMax, _bottomMax;
	private bool _enableMovement = false;
	private float _currentSpeedMultiplier;
	private bool _continue;
	private float _elapsed;

	/// <summary>
	/// The setter passes the value to every row, while StartMovement sets only the field.
	/// </summary>
	public bool EnableMovement { 
		get {
			return _enableMovement;
		}
		set {
			_enableMovement = value;
			for(int i = 0; i < _rows.Count; i++) {
				_rows[i].EnableMovement = value;
			}
		}
	}

	public float MovementBaseSpeed {
		get {
			return _movementSpeed;
		}
	}

	public float CurrentSpeedMultiplier {
		get {
			return _currentSpeedMultiplier;
		}
	}

	void Awake () {
		// The speed scales with the screen aspect: 0.5 on a 0.5625 aspect becomes about 0.28.
		_movementSpeed *= Camera.main.aspect;
		_rows = new List<ARowScript>(GetComponentsInChildren<ARowScript>());
		Camera camera = Camera.main;
		_topMax = camera.orthographicSize;
		_bottomMax = -1f * _topMax;
		TutorialScript.OnTutorialFinished += ShowBoard;
		CountdownScript.OnCountdownStarted += VerticalMove;
		CountdownScript.OnCountdownEnded += StartMovement;
		ColorManagerScript.OnColorsInitialized += Reset;
		BlockScript.OnWrongBlockChanged += StopMovement;
		SpeedControllerScript.OnSpeedChanged += SetCurrentSpeedMultiplier;
		HomePanelScript.OnContinueClicked += Continue;
	}

	private IEnumerator Play () {
		yield return new WaitForSeconds(2);
		TutorialScript.OnTutorialFinished();

		yield return new WaitForSeconds(2);
		CountdownScript.OnCountdownStarted();		

		yield return new WaitForSeconds(2);
		CountdownScript.OnCountdownEnded();		
	}

	void OnDestroy () {
		TutorialScript.OnTutorialFinished -= ShowBoard;
		CountdownScript.OnCountdownStarted -= VerticalMove;
		ColorManagerScript.OnColorsInitialized -= Reset;
		CountdownScript.OnCountdownEnded -= StartMovement;
		BlockScript.OnWrongBlockChanged -= StopMovement;
		SpeedControllerScript.OnSpeedChanged -= SetCurrentSpeedMultiplier;
		HomePanelScript.OnContinueClicked -= Continue;
	}

	private void VerticalMove () {
		for(int i = 0; i < _rows.Count; i++) {
			_rows[i].EnableMovement = true;
		}
	}

	/// <summary>
	/// After a continue, the speed falls to 70 % but never below 1.2, so 3 becomes 2.1 and 1.5
	/// becomes 1.2. LateUpdate then ramps the step up from zero.
	/// </summary>
	private void Continue () {		
		_continue = true;
		_elapsed = 0;
		_currentSpeedMultiplier = Mathf.Max(1.2f, _currentSpeedMultiplier * 0.7f);
		SetCurrentSpeedMultiplier(_currentSpeedMultiplier);
	}

	/// <summary>
	/// The rows are already enabled by VerticalMove at countdown start, so this only starts the
	/// board's own scrolling.
	/// </summary>
	private void StartMovement () {
		_enableMovement = true;
	}

	private void StopMovement (BlockScript block) {
		EnableMovement = false;

		HideBoard();
	}

	/// <summary>
	/// The two lowest rows are reset with the player's colour and the rest are not.
	/// </summary>
	public void ShowBoard () {
		Move();
		_rows[0].Reset(true, true);
		_rows[1].Reset(true, true);
		for(int i = 2; i < _rows.Count; i++) {
			_rows[i].Reset(false, true);
		}
	}

	public void HideBoard () {
		for(int i = 0; i < _rows.Count; i++) {
			_rows[i].HideLerp();
		}
		// Rebuilding the list puts the rows back in hierarchy order, since LateUpdate has sorted
		// them by height.
		_rows = new List<ARowScript>(GetComponentsInChildren<ARowScript>());
	}

	private void SetCurrentSpeedMultiplier (float speed) {
		_currentSpeedMultiplier = speed;
	}

	/// <summary>
	/// Rows run their own RowMovement every frame, even while the board is stopped.
	/// </summary>
	void LateUpdate () {
		for(int i = 0; i < _rows.Count; i++) {
			_rows[i].RowMovement();
		}
		if(!EnableMovement) {
			return;
		} 
		// The step is negative, so rows move down the screen.
		float offset = Time.smoothDeltaTime * _movementSpeed * _currentSpeedMultiplier * -1;
		float delta = 0;
		if(_continue) {
			// With _continueLerpTime 1, the step is half of offset after 0.5 s and full after 1 s,
			// which ends the ramp.
			_elapsed = Mathf.Min(Time.smoothDeltaTime + _elapsed, _continueLerpTime);			
			delta = Mathf.Lerp(0, offset, _elapsed / _continueLerpTime);
			if(_elapsed == _continueLerpTime) {
				_continue = false;
			}
		}
		else {
			delta = offset;
		}

		for(int i = 0; i < _rows.Count; i++) {
			_rows[i].Move(delta);
		}

		//lowest is first
		_rows.Sort(delegate(ARowScript p1, ARowScript p2) { return p1.transform.localPosition.y.CompareTo(p2.transform.localPosition.y); });		

		// This is the position of the highest row after sorting.
		Vector3 newPos = _rows[_rows.Count - 1].transform.localPosition;

		//if is off screen then move with the highest one
		if(_rows[0].IsOffscreenY()) {			
			float blockSize = StaticMeasuresScript.Instance.GetBlockSize();
			newPos.y += blockSize;			
			_rows[0].Move(newPos);			
			_rows[0].Reset(false, false);
		}
		
	}

	/// <summary>
	/// Called when the colours are initialised: it restacks the rows and fades them in.
	/// </summary>
	public void Reset () {
		Move();
		for(int i = 0; i < _rows.Count; i++) {
			_rows[i].ShowLerp();
		}
	}

	private void Move () {
		// The bottom row is centred half a block above the screen's bottom edge: with orthographic
		// size 5 and block 1, the rows sit at -4.5, -3.5 and so on, at z 10.
		float yOffset = _bottomMax + StaticMeasuresScript.Instance.GetBlockSize() / 2f;
		float size = StaticMeasuresScript.Instance.GetBlockSize();
		for(int i = 0; i < _rows.Count; i++) {
			_rows[i].Move(new Vector3(0, yOffset + i * size, 10f));
		}
	}
}
