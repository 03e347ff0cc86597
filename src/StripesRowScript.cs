/*
 * A row of striped blocks that scroll sideways and wrap round as they leave the view. Reset lines
 * the blocks up from one screen edge, picks a random speed and direction, and lets the player
 * start movement. RowMovement then shifts every block each frame and recycles the leading one.
 * When one of its blocks is reported as the proper block, the row stops collisions, takes the
 * current colour and makes itself the current row. HideLerp and ShowLerp recolour the blocks to
 * the next or current colour with player movement off.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StripesRowScript : ARowScript
{
    /* Delegate */
    public static StripesRowHandler OnStripesReseted = delegate () { };
    public delegate void StripesRowHandler();

    [SerializeField]
    private float _minSpeed = -10.0f;

    [SerializeField]
    private float _maxSpeed = 10.0f;

    private List<StripesBlockScript> _blocks;

    private float _currentSpeed;

    private float _leftMax, _rightMax;

    private void Awake()
    {
        // Speeds scale with view width, e.g. the default 10 becomes 5 at aspect 0.5.
        this._minSpeed *= Camera.main.aspect;
        this._maxSpeed *= Camera.main.aspect;

        this.EnableMovementByPlayer = false;
        this.EnableMovement = false;

        this._blocks = new List<StripesBlockScript>(
            this.GetComponentsInChildren<StripesBlockScript>()
        );

        Camera camera = Camera.main;
        // Half width of the orthographic view in world units; e.g. size 5 and aspect 2 give edges
        // at -10 and 10.
        this._rightMax = camera.orthographicSize * camera.aspect;
        this._leftMax = -1 * this._rightMax;

        BlockScript.OnProperBlockChanged += this.CheckMovement;
        ColorManagerScript.OnColorChanged += this.SetColors;
    }

    private void OnDestroy()
    {
        BlockScript.OnProperBlockChanged -= this.CheckMovement;
        ColorManagerScript.OnColorChanged -= this.SetColors;
    }

    /// <summary>
    /// Sorts by ascending x when moving left and descending otherwise, so blocks[0] leads the
    /// motion and the last block trails it.
    /// </summary>
    private void CheckOffsets(bool left)
    {
        this._blocks.Sort(delegate (StripesBlockScript p1, StripesBlockScript p2)
        {
            return left ? p1.transform.localPosition.x.CompareTo(p2.transform.localPosition.x) : p1.transform.localPosition.x.CompareTo(p2.transform.localPosition.x) * -1;
        });

        Vector3 _max = this._blocks[this._blocks.Count - 1].transform.localPosition;
        if (this._blocks[0].IsOffscreenX())
        {
            // The recycled block takes the current colour as its default.
            this._blocks[0].DefaultColor = this._currentColor;

            // The leading block goes one block size past the trailing one, on the far side. E.g.
            // moving left with blocks from -3 to 3 and size 1, an offscreen block at -3 moves to
            // 4. Only one block is recycled per call.
            float _offset = _max.x > this._blocks[0].transform.localPosition.x ? StaticMeasuresScript.Instance.GetBlockSize() : StaticMeasuresScript.Instance.GetBlockSize() * -1;
            _max.x += _offset;
            this._blocks[0].Move(_max);
        }
    }

    private void CheckMovement(BlockScript b)
    {
        // b is null after the cast for other block types, which this row's list does not contain.
        StripesBlockScript _block = b as StripesBlockScript;

        if (this._blocks.Contains(_block))
        {
            for (int i = 0; i < this._blocks.Count; i++)
            {
                this._blocks[i].EnableCollisions = false;

                this._blocks[i].StripeColor = this._currentColor;
                this._blocks[i].DefaultColor = this._currentColor;
                this._blocks[i].SetCube(this._rowData.GetHeights()[this._rowData.GetIndexByColor(this._currentColor)], true);
                this._blocks[i].SetStripes(this._rowData.GetHeights()[this._rowData.GetIndexByColor(this._currentColor)], true);
            }

            if (this.EnableMovementByPlayer)
            {
                // The flag is cleared here, so repeated proper-block reports set the current row
                // once until the flag is set again.
                this.EnableMovementByPlayer = false;

                ARowScript._currentRow = this;
            }
        }
    }

    public override void RowMovement()
    {
        if (this.EnableMovement == false ||
            this.EnableMovementByPlayer == false)
        {
            return;
        }

        // Frame displacement; its sign sets direction and which end CheckOffsets recycles.
        float _speed = Time.smoothDeltaTime * this._currentSpeed;
        for (int i = 0; i < this._blocks.Count; i++)
        {
            this._blocks[i].Move(_speed);
        }

        this.CheckOffsets(this._currentSpeed < 0.0f);
    }

    public override void Reset(bool colorAsPlayer, bool init)
    {
        this.EnableMovementByPlayer = true;

        // Random speed in the scaled range, then its sign is flipped when Random.Range(0,10) is
        // odd, so five of the ten values keep it.
        this._currentSpeed = UnityEngine.Random.Range(this._minSpeed, this._maxSpeed);
        this._currentSpeed = UnityEngine.Random.Range(0, 10) % 2 == 0 ? this._currentSpeed : this._currentSpeed * -1;

        // Moving left, the blocks start half a block inside the left edge and step right; moving
        // right, they start inside the right edge and step left. E.g. edges at ±10, size 1 and a
        // negative speed place them at -9.5, -8.5, -7.5 and so on.
        float _start = this._currentSpeed < 0.0f ? this._leftMax + StaticMeasuresScript.Instance.GetBlockSize() / 2.0f : this._rightMax - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f;
        float _offset = this._currentSpeed < 0.0f ? StaticMeasuresScript.Instance.GetBlockSize() : StaticMeasuresScript.Instance.GetBlockSize() * -1;

        for (int i = 0; i < this._blocks.Count; i++)
        {
            this._blocks[i].EnableCollisions = true;

            this._blocks[i].StripeColor = this._currentColor;
            // The cube shows the next colour's height while the stripes keep the current one.
            this._blocks[i].DefaultColor = this._nextColor;
            this._blocks[i].SetCube(this._rowData.GetHeights()[this._rowData.GetIndexByColor(this._nextColor)], true);
            this._blocks[i].SetStripes(this._rowData.GetHeights()[this._rowData.GetIndexByColor(this._currentColor)], true);

            this._blocks[i].Move(new Vector3(_start + i * _offset, 0.0f, 0.0f));
        }

        StripesRowScript.OnStripesReseted();
    }

    public override void HideLerp()
    {
        this.EnableMovementByPlayer = false;

        this._currentSpeed = UnityEngine.Random.Range(this._minSpeed, this._maxSpeed);
        this._currentSpeed = UnityEngine.Random.Range(0, 10) % 2 == 0 ? this._currentSpeed : this._currentSpeed * -1;

        float _start = this._currentSpeed < 0.0f ? this._leftMax + StaticMeasuresScript.Instance.GetBlockSize() / 2.0f : this._rightMax - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f;
        float _offset = this._currentSpeed < 0.0f ? StaticMeasuresScript.Instance.GetBlockSize() : StaticMeasuresScript.Instance.GetBlockSize() * -1;

        for (int i = 0; i < this._blocks.Count; i++)
        {
            this._blocks[i].StripeColor = this._nextColor;
            this._blocks[i].DefaultColor = this._nextColor;
            this._blocks[i].SetCube(this._rowData.GetHeights()[this._rowData.GetIndexByColor(this._nextColor)], true);
            this._blocks[i].SetStripes(this._rowData.GetHeights()[this._rowData.GetIndexByColor(this._nextColor)], true);
        }
    }

    public override void ShowLerp()
    {
        // Blocks are laid out as in Reset, but player movement stays off and collisions are not
        // enabled here.
        this.EnableMovementByPlayer = false;

        this._currentSpeed = UnityEngine.Random.Range(this._minSpeed, this._maxSpeed);
        this._currentSpeed = UnityEngine.Random.Range(0, 10) % 2 == 0 ? this._currentSpeed : this._currentSpeed * -1;

        float _start = this._currentSpeed < 0.0f ? this._leftMax + StaticMeasuresScript.Instance.GetBlockSize() / 2.0f : this._rightMax - StaticMeasuresScript.Instance.GetBlockSize() / 2.0f;
        float _offset = this._currentSpeed < 0.0f ? StaticMeasuresScript.Instance.GetBlockSize() : StaticMeasuresScript.Instance.GetBlockSize() * -1;

        for (int i = 0; i < this._blocks.Count; i++)
        {
            this._blocks[i].StripeColor = this._currentColor;
            this._blocks[i].DefaultColor = this._currentColor;
            this._blocks[i].SetCube(this._rowData.GetHeights()[this._rowData.GetIndexByColor(this._currentColor)], true);
            this._blocks[i].SetStripes(this._rowData.GetHeights()[this._rowData.GetIndexByColor(this._currentColor)], true);

            this._blocks[i].Move(new Vector3(_start + i * _offset, 0.0f, 0.0f));
        }
    }

    public override bool IsOffscreenY()
    {
        // The whole row is judged by blocks[0], whose place in the list changes as CheckOffsets
        // sorts it.
        return this._blocks[0].OffscreenChecker.IsOffscreenY();
    }
}
