/*
 * Detects coin pickups with axis-aligned boxes. Each check builds a square box around the player
 * and widens it to also cover the box saved on the previous check. It then grabs every active coin
 * whose square box overlaps that swept range. The saved box is then replaced by the current one,
 * so each call covers the path travelled since the last call. Draw outlines the same swept range
 * as gizmos.
 */
using UnityEngine;
using System.Collections.Generic;

public class AABBCollisions : ACoinsCollisions
{
    /// <summary>
    /// Box stored as its lower-left and upper-right corners; every builder below sets both.
    /// </summary>
    private struct AABB
    {
        public Vector2 min;
        public Vector2 max;
    }

    /// <summary>
    /// Player box saved at the end of the last CheckCoinsCollision. The constructor seeds it with
    /// the starting box, so the first sweep is just the current box.
    /// </summary>
    private AABB _previous;

    public AABBCollisions(PlayerScript player, List<CoinScript> coins)
    {
        this._player = player;
        this._coins = coins;
        this._previous = this.GetShipBox();
    }

    public override void CheckCoinsCollision()
    {
        AABB _point = this.GetShipBox();
        AABB _range = this.GetSweptBox(_point);

        for (int i = 0; i < this._coins.Count; i++)
        {
            if (this._coins[i].IsActive())
            {
                AABB _coin;
                // Coin box is a square of side GetCoinSize centred on the coin, matching how the
                // ship box is built.
                _coin.max = new Vector2(this._coins[i].transform.position.x + StaticMeasuresScript.Instance.GetCoinSize() / 2.0f, this._coins[i].transform.position.y + StaticMeasuresScript.Instance.GetCoinSize() / 2.0f);
                _coin.min = new Vector2(this._coins[i].transform.position.x - StaticMeasuresScript.Instance.GetCoinSize() / 2.0f, this._coins[i].transform.position.y - StaticMeasuresScript.Instance.GetCoinSize() / 2.0f);

                if (this.TestAABBOverlap(_range, _coin))
                {
                    this._coins[i].Grab();
                }
            }
        }
        
        // Saved only after all coins are tested, so this frame's sweep still spans from the old
        // box to the new one.
        this._previous = _point;
    }

    private AABB GetShipBox()
    {
        AABB _box;
        _box.max = new Vector2(this._player.transform.position.x + StaticMeasuresScript.Instance.GetShipSize() / 2.0f, this._player.transform.position.y + StaticMeasuresScript.Instance.GetShipSize() / 2.0f);
        _box.min = new Vector2(this._player.transform.position.x - StaticMeasuresScript.Instance.GetShipSize() / 2.0f, this._player.transform.position.y - StaticMeasuresScript.Instance.GetShipSize() / 2.0f);
        return _box;
    }

    /// <summary>
    /// Smallest box holding both the given box and the saved one. E.g. a previous box from (0,0) to
    /// (1,1) and a current one from (2,0) to (3,1) give a range from (0,0) to (3,1), which also
    /// catches a coin lying between them.
    /// </summary>
    private AABB GetSweptBox(AABB point)
    {
        AABB _range;
        _range.max = new Vector2(Mathf.Max(point.max.x, this._previous.max.x), Mathf.Max(point.max.y, this._previous.max.y));
        _range.min = new Vector2(Mathf.Min(point.min.x, this._previous.min.x), Mathf.Min(point.min.y, this._previous.min.y));
        return _range;
    }

    /// <summary>
    /// Boxes are apart only when one starts past the other's end on some axis; e.g. a.max.x 1 and
    /// b.min.x 1.5 give d1x 0.5 and false. Edges that just touch give 0 and count as overlapping.
    /// </summary>
    private bool TestAABBOverlap(AABB a, AABB b)
    {
        float d1x = b.min.x - a.max.x;
        float d1y = b.min.y - a.max.y;
        float d2x = a.min.x - b.max.x;
        float d2y = a.min.y - b.max.y;

        if (d1x > 0f || d1y > 0.0f)
            return false;

        if (d2x > 0.0f || d2y > 0.0f)
            return false;

        return true;
    }

    public override void Draw()
    {
        if (this._player == null)
        {
            return;
        }

        // Sweeps from the box saved by the last check to the ship's current box; nothing here
        // updates the saved box.
        AABB _range = this.GetSweptBox(this.GetShipBox());

        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(_range.min.x, _range.min.y, this._player.transform.position.z), new Vector3(_range.min.x, _range.max.y, this._player.transform.position.z));
        Gizmos.DrawLine(new Vector3(_range.min.x, _range.max.y, this._player.transform.position.z), new Vector3(_range.max.x, _range.max.y, this._player.transform.position.z));
        Gizmos.DrawLine(new Vector3(_range.max.x, _range.max.y, this._player.transform.position.z), new Vector3(_range.max.x, _range.min.y, this._player.transform.position.z));
        Gizmos.DrawLine(new Vector3(_range.max.x, _range.min.y, this._player.transform.position.z), new Vector3(_range.min.x, _range.min.y, this._player.transform.position.z));
    }
}
