/*
 * Drives one horizontal row of blocks that scrolls sideways, wraps its blocks around the screen
 * edges and colours them from a colour row borrowed from _rowData. Reset lays the row out, picks a
 * random speed and attaches paired coins to coin-coloured blocks; RowMovement then moves the
 * blocks and CheckOffsets recycles the leading block behind the trailing one. SetSpeed estimates
 * how long the row takes to descend to the player, and Timer nudges the speed until no
 * target-coloured block would arrive with its inner edge on an outer marker. Proper and wrong
 * block events freeze and recolour the row or give its colour row back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RowScript : ARowScript 
{
	[SerializeField]
	private MarkerScript _markers;
	[SerializeField]
	private SpeedControllerScript _speedController;

	[Header("Movement")]
	[SerializeField]
	private float _minSpeed = -10.0f;
	[SerializeField]
	private float _maxSpeed = 10.0f;

	private List<BlockScript> _blocks;
	private float _currentSpeed;

	/// <summary>
	/// Half the camera's visible width in world units; blocks wrap within -_rightMax to _rightMax
	/// around x 0.
	/// </summary>
	private float _leftMax;
	private float _rightMax;

	private RowData.ColorRow _currentColorRow;
	private RowData.ColorRow _myColor;

	private int _indexColor;

	private Color _coinsColor;

	private BoardScript _board;

	/// <summary>
	/// Predicted x positions of target-coloured blocks, filled by Timer and drawn by OnDrawGizmos.
	/// </summary>
	private float[] points;
	private float _estimate;
	private static readonly float INIT_ANIMATION_TIME = 2.0f;

	/// <summary>
	/// Tolerance either side of a marker's x, one sixth of a block.
	/// </summary>
	private float _markerOffset;

	void Awake () 
	{
		// Speeds scale with the aspect ratio, as the visible width does.
		_minSpeed *= Camera.main.aspect;
		_maxSpeed *= Camera.main.aspect;

		EnableMovementByPlayer = false;
		EnableMovement = false;

		_blocks = new List<BlockScript> (GetComponentsInChildren<BlockScript> ());
		points = new float[_blocks.Count];

		Camera cam = Camera.main;
		_rightMax = cam.orthographicSize * cam.aspect;
		_leftMax = -1 * _rightMax;

		_markerOffset = StaticMeasuresScript.Instance.GetBlockSize() / 6;

		_board = GetComponentInParent<BoardScript>();

		BlockScript.OnProperBlockChanged += CheckMovement;
		BlockScript.OnWrongBlockChanged += GiveColorRowBack;
		ColorManagerScript.OnColorChanged += SetColors;
		ColorManagerScript.OnCoinsColorChanged += SetCoinsColor;
	}

	void OnDestroy()
	{
		BlockScript.OnProperBlockChanged -= CheckMovement;
		BlockScript.OnWrongBlockChanged -= GiveColorRowBack;
		ColorManagerScript.OnColorChanged -= SetColors;
		ColorManagerScript.OnCoinsColorChanged -= SetCoinsColor;
	}

	private void SetCoinsColor(Color coinsColor)
	{
		_coinsColor = coinsColor;
	}

	private void CheckMovement(BlockScript block)
	{
		// Runs for the row owning the hit block and for every row the player cannot currently
		// move; both stop colliding and take the player's current colour at its matching height.
		// Only a player-movable row is locked and becomes _currentRow.
		if (_blocks.Contains (block) || !EnableMovementByPlayer) {
			for (int i = 0; i < _blocks.Count; i++) {
				_blocks [i].EnableCollisions = false;
				_blocks[i].DefaultColor = _currentColor;
				_blocks[i].SetCube(_rowData.GetHeights()[_rowData.GetIndexByColor(_blocks[i].DefaultColor)], true);
			}

			if (EnableMovementByPlayer) {
				EnableMovementByPlayer = false;
				_currentRow = this;
			}
		}
	}

	private void GiveColorRowBack(BlockScript block)
	{
		// Only a row actually taken from the pool is released; the default value marks none.
		// _currentRow is cleared on every call.
		if (!_currentColorRow.Equals (default(RowData.ColorRow))) {
			_rowData.ReleaseRow (_currentColorRow);
		}
		_currentRow = null;
	}

	private void GetColorRow(IList<Color> palette)
	{
		_myColor = _currentColorRow = _rowData.GetRow ();
		
		// When the fourth entry holds the current colour, its index is copied into second, or into
		// third when second already holds the next colour; the check below does the same with the
		// two colours swapped.
		if (palette [_myColor.fourth] == _currentColor) {
			if (palette [_myColor.second] != _nextColor) {
				_myColor.second = _myColor.fourth;
			} else {
				_myColor.third = _myColor.fourth;
			}
		}
		
		if (palette [_myColor.fourth] == _nextColor) {
			if (palette [_myColor.second] != _currentColor) {
				_myColor.second = _myColor.fourth;
			} else {
				_myColor.third = _myColor.fourth;
			}
		}
	}

	public override void RowMovement ()
	{
		if (!EnableMovement || !EnableMovementByPlayer) {
			return;
		}

		// Distance scales with smoothDeltaTime, so speed is in world units per second.
		float estimate = Time.smoothDeltaTime * _currentSpeed;
		for (int i = 0; i < _blocks.Count; i++) {
			_blocks [i].Move (estimate);
		}

		CheckOffsets (_currentSpeed < 0);
	}

	private void CheckOffsets(bool left)
	{
		// Sorted ascending when moving left and descending when moving right, so _blocks[0] leads
		// the movement and the last entry trails it; the list order therefore changes on each
		// call.
		_blocks.Sort ((p1, p2) => (left ? p1.transform.localPosition.x.CompareTo(p2.transform.localPosition.x) : p1.transform.localPosition.x.CompareTo(p2.transform.localPosition.x) * -1 ));
		Vector3 oldPos = _blocks [_blocks.Count - 1].transform.localPosition;
		
		// Once the leader is off screen it is repainted and moved one block size past the trailing
		// block, on the side away from the movement; e.g. moving left with the trailer at x 3 and
		// block size 1, it lands at 4.
		if (_blocks [0].IsOffscreenX ()) {
			_blocks[0].DefaultColor = _currentRow == this ? _currentColor : _rowData.GetCurrentPalette().colors[_myColor.GetColorByIndex(_indexColor)];
			// Pattern colours cycle through indices 0, 1 and 2.
			_indexColor = (_indexColor + 1) % 3;
			float offset = oldPos.x > _blocks[0].transform.localPosition.x ? StaticMeasuresScript.Instance.GetBlockSize () : StaticMeasuresScript.Instance.GetBlockSize () * -1;
			oldPos.x += offset; 
			_blocks [0].Move (oldPos);
		}
	}

	private void SetSpeed(bool init)
	{
		_currentSpeed = Random.Range (_minSpeed, _maxSpeed);
		// Random.Range(0, 10) returns 0 to 9, so the sign flips in half of the cases.
		_currentSpeed = ((Random.Range(0, 10) % 2 == 0) ? _currentSpeed : _currentSpeed * -1);

		// Vertical distance from the row's lower edge down to the player's top.
		float originalYOffset = transform.position.y - StaticMeasuresScript.Instance.GetBlockSize () / 2.0f - CollisionManagerScript.Instance.PlayerYMax;
		
		if (originalYOffset > 0) {
			// Time is summed block by block, each at the base speed times the multiplier plus one
			// more SpeedAdditive per block, and the partial block at the current multiplier. With
			// offset 2.5, block 1, base 1, multiplier 1 and additive 0.1: 1/1.1 + 1/1.2 + 0.5/1 ≈
			// 2.24 seconds, plus INIT_ANIMATION_TIME on init. No coroutine starts when the row is
			// already at or below the player.
			int steps = (int)(originalYOffset / StaticMeasuresScript.Instance.GetBlockSize ());
			float remaining = originalYOffset % StaticMeasuresScript.Instance.GetBlockSize ();
			
			float estimate = 0;
			for (int step = 0; step < steps; step++) {
				estimate += StaticMeasuresScript.Instance.GetBlockSize () / (_board.MovementBaseSpeed * (_board.CurrentSpeedMultiplier + ((step + 1) * _speedController.SpeedAdditive)));
			}
			estimate += remaining / (_board.MovementBaseSpeed * (_board.CurrentSpeedMultiplier));
			if(init){
				estimate += INIT_ANIMATION_TIME;
			}
			StartCoroutine (Timer (estimate, init));
		}
	}

	IEnumerator Timer(float timer, bool init)
	{
		// Waits one frame because Reset calls SetSpeed before it places and colours the blocks
		// this loop reads.
		yield return null;
		
		bool ready = false;
		// Repeats within a single frame until a full pass finds no target block on a marker; each
		// hit raises the speed's magnitude by _markerOffset * 0.2 / MovementBaseSpeed *
		// CurrentSpeedMultiplier, and the positions are predicted again.
		while (!ready) {
			ready = true;
			_estimate = _currentSpeed * timer;
			int j = 0;
			Color color = init ? _currentColor : _coinsColor;
			for (int i = 0; i < _blocks.Count; i++) {
				if (_blocks[i].DefaultColor == color) {
					points[j] = _blocks[i].transform.position.x;
					float max = _currentSpeed < 0 ? _leftMax + StaticMeasuresScript.Instance.GetBlockSize () / 2.0f : _rightMax  - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f;
					float offs = _currentSpeed < 0 ? StaticMeasuresScript.Instance.GetBlockSize () : StaticMeasuresScript.Instance.GetBlockSize () * -1;
					float offset = _currentSpeed < 0 ? StaticMeasuresScript.Instance.GetBlockSize () * _blocks.Count : StaticMeasuresScript.Instance.GetBlockSize () * -_blocks.Count;
					// Predicted position: block i's start slot from Reset, shifted by one full row
					// length and by the distance travelled in the estimated time, then wrapped
					// once into the visible span.
					points[j] = offset + max + _estimate + i * offs;

					if(points[j] + StaticMeasuresScript.Instance.GetBlockSize() / 2.0f < _leftMax){
						points[j] += StaticMeasuresScript.Instance.GetBlockSize() * _blocks.Count;
					}
					if(points[j] - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f > _rightMax){
						points[j] -= StaticMeasuresScript.Instance.GetBlockSize() * _blocks.Count;
					}

					// Right of x 0, the block's edge facing the centre is checked against the last
					// marker; left of it, against the first marker, each within _markerOffset.
					if (points[j] > 0) {
						float rightPos;
						rightPos = points[j] - StaticMeasuresScript.Instance.GetBlockSize()/ 2.0f;

						if(rightPos >= _markers.Markers[_markers.Markers.Length - 1].transform.position.x - _markerOffset && 
						   rightPos <= _markers.Markers[_markers.Markers.Length - 1].transform.position.x + _markerOffset){
							if(_currentSpeed < 0){
								_currentSpeed -= (_markerOffset * 0.2f) / _board.MovementBaseSpeed * _board.CurrentSpeedMultiplier;
							}else{
								_currentSpeed += (_markerOffset * 0.2f) / _board.MovementBaseSpeed * _board.CurrentSpeedMultiplier;
							}
							ready = false;
						}
					} else {
						float leftPos;
						leftPos = points[j] + StaticMeasuresScript.Instance.GetBlockSize() / 2.0f;
						
						if(leftPos >= _markers.Markers[0].transform.position.x - _markerOffset &&
						   leftPos <= _markers.Markers[0].transform.position.x + _markerOffset){
							if(_currentSpeed < 0){
								_currentSpeed -= (_markerOffset * 0.2f) / _board.MovementBaseSpeed * _board.CurrentSpeedMultiplier;
							}else{
								_currentSpeed += (_markerOffset * 0.2f) / _board.MovementBaseSpeed * _board.CurrentSpeedMultiplier;
							}
							ready = false;
						}
					}

					j++;
				}
			}
		}
	}

	public override void Reset(bool colorAsPlayer, bool init)
	{

		EnableMovementByPlayer = true;
		// Releases the previously borrowed colour row before GetColorRow borrows a new one.
		GiveColorRowBack (null);
		IList<Color> palette = _rowData.GetCurrentPalette().colors.AsReadOnly ();
		GetColorRow (palette);
		SetSpeed (init);
		// Block i starts at max + i * offset: with _rightMax 5, block size 1 and a positive speed
		// the blocks sit at 4.5, 3.5, 2.5 and so on.
		float max = _currentSpeed < 0 ? _leftMax + StaticMeasuresScript.Instance.GetBlockSize () / 2.0f : _rightMax - StaticMeasuresScript.Instance.GetBlockSize () / 2.0f;
		float offset = _currentSpeed < 0 ? StaticMeasuresScript.Instance.GetBlockSize () : StaticMeasuresScript.Instance.GetBlockSize () * -1;

		// Reseeds with the next seed value so later draws differ from this call's.
		Random.seed++;

		Vector2 offsetRange = Vector2.zero;
		CoinScript pairCoin = null;

		for (int i = 0; i < _blocks.Count; i++) {
			_blocks [i].EnableCollisions = colorAsPlayer ? false : true; 
			_blocks [i].DefaultColor = colorAsPlayer || _currentRow == this ? _currentColor : palette[_myColor.GetColorByIndex(_indexColor)];
			_blocks[i].SetCube(_rowData.GetHeights()[_rowData.GetIndexByColor(_blocks[i].DefaultColor)], true);
			_blocks [i].Move (new Vector3 (max + i * offset, 0, 0));
			_indexColor = (_indexColor + 1) % 3;

			// Coins already attached to a block are released before new ones go on, so reused
			// blocks keep no old coins.
			CoinManagerScript.Instance.ReleaseCoins(_blocks [i].transform);
			// Each non-player block with the coin colour gets a coin; the first becomes pairCoin
			// and each later coin is linked with it both ways, so with three coins the first ends
			// paired with the third.
			if(!colorAsPlayer && _blocks[i].DefaultColor == _coinsColor)
			{
				CoinScript coin = CoinManagerScript.Instance.GetFreeCoin();
				if(pairCoin == null){
					pairCoin = coin;
				}else{
					coin.Pair = pairCoin;
					pairCoin.Pair = coin;
				}
				coin.Attach(_blocks[i].transform, offsetRange);
				coin.Active();
			}
		}
	}

	public override void HideLerp ()
	{
		EnableMovementByPlayer = false;

		// Both lerp methods lock player movement and redraw the speed; HideLerp paints every block
		// the next colour in place, while ShowLerp paints the current colour and restores the
		// start layout.
		_currentSpeed = Random.Range (_minSpeed, _maxSpeed);
		_currentSpeed = ((Random.Range(0, 10) % 2 == 0) ? _currentSpeed : _currentSpeed * -1);
		
		float max = _currentSpeed < 0 ? _leftMax + StaticMeasuresScript.Instance.GetBlockSize () / 2.0f : _rightMax  - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f;
		float offset = _currentSpeed < 0 ? StaticMeasuresScript.Instance.GetBlockSize () : StaticMeasuresScript.Instance.GetBlockSize() * -1;
		for (int i = 0; i < _blocks.Count; i++) {
			_blocks [i].DefaultColor = _nextColor;
			_blocks[i].SetCube(_rowData.GetHeights()[_rowData.GetIndexByColor(_blocks[i].DefaultColor)], true);
		}
	}

	public override void ShowLerp ()
	{
		EnableMovementByPlayer = false;
		
		_currentSpeed = Random.Range (_minSpeed, _maxSpeed);
		_currentSpeed = ((Random.Range(0, 10) % 2 == 0) ? _currentSpeed : _currentSpeed * -1);
		
		float max = _currentSpeed < 0 ? _leftMax + StaticMeasuresScript.Instance.GetBlockSize () / 2.0f : _rightMax  - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f;
		float offset = _currentSpeed < 0 ? StaticMeasuresScript.Instance.GetBlockSize () : StaticMeasuresScript.Instance.GetBlockSize() * -1;
		for (int i = 0; i < _blocks.Count; i++) {
			_blocks [i].DefaultColor = _currentColor;
			_blocks[i].SetCube(_rowData.GetHeights()[_rowData.GetIndexByColor(_blocks[i].DefaultColor)], true);
			_blocks [i].Move (new Vector3 (max + i * offset, 0, 0));
		}
	}

	public override bool IsOffscreenY ()
	{
		// Decided by whichever block is first in the list, which changes as CheckOffsets re-sorts
		// it.
		return _blocks [0].OffscreenChecker.IsOffscreenY ();
	}

	void OnDrawGizmos()
	{
		// Editor gizmos for the current row once Timer has run: red spheres mark the row and each
		// outer marker's tolerance bounds, and blue cubes mark the predicted positions at the
		// player's height.
		if (_currentRow == this && _estimate != 0) {
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(transform.position, 0.1f);
			Gizmos.DrawSphere(_markers.Markers[0].transform.position + Vector3.right * _markerOffset, 0.1f);
			Gizmos.DrawSphere(_markers.Markers[0].transform.position - Vector3.right * _markerOffset, 0.1f);
			Gizmos.DrawSphere(_markers.Markers[_markers.Markers.Length - 1].transform.position + Vector3.right * _markerOffset, 0.1f);
			Gizmos.DrawSphere(_markers.Markers[_markers.Markers.Length - 1].transform.position - Vector3.right * _markerOffset, 0.1f);
			Gizmos.DrawSphere (transform.position, 0.1f);

			Gizmos.color = Color.blue;		
			for (int i = 0; i < points.Length; i++) {
				Gizmos.DrawWireCube(new Vector3(points[i], CollisionManagerScript.Instance.PlayerYMax, transform.position.z), StaticMeasuresScript.Instance.GetBlockSize() * Vector3.one);
			}
		}
	}
}
