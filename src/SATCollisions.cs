using UnityEngine;
using System.Collections.Generic;

public class SATCollisions : ACoinsCollisions
{
    public SATCollisions(PlayerScript player, List<CoinScript> coins)
    {
        this._player = player;
        this._coins = coins;
    }

    public override void CheckCoinsCollision()
    {
        Vector2[] _ship = this.GetShipPolygon();

        for (int i = 0; i < this._coins.Count; i++)
        {
            if (this._coins[i].IsActive())
            {
                if (this.TestSATOverlap(_ship, this.GetCoinPolygon(this._coins[i])))
                {
                    this._coins[i].Grab();
                }
            }
        }
    }

    private Vector2[] GetShipPolygon()
    {
        Quaternion _rotation = Quaternion.Euler(0.0f, 0.0f, this._player.transform.rotation.eulerAngles.z);
        Vector2[] _polygon = new Vector2[this._player.Collider.Length];
        for (int i = 0; i < _polygon.Length; i++)
        {
            _polygon[i] = this._player.transform.position + _rotation * this._player.Collider[i];
        }
        return _polygon;
    }

    private Vector2[] GetCoinPolygon(CoinScript coin)
    {
        Vector2[] _polygon = new Vector2[coin.Collider.Length];
        for (int i = 0; i < _polygon.Length; i++)
        {
            _polygon[i] = coin.transform.position + (Vector3)coin.Collider[i];
        }
        return _polygon;
    }

    /// <summary>
    /// The polygons are convex, so they overlap unless one edge normal of either separates their
    /// projections.
    /// </summary>
    private bool TestSATOverlap(Vector2[] a, Vector2[] b)
    {
        return !this.HasSeparatingAxis(a, b) && !this.HasSeparatingAxis(b, a);
    }

    private bool HasSeparatingAxis(Vector2[] edges, Vector2[] other)
    {
        for (int i = 0; i < edges.Length; i++)
        {
            Vector2 _edge = edges[(i + 1) % edges.Length] - edges[i];
            Vector2 _axis = new Vector2(-_edge.y, _edge.x);

            float _minA, _maxA, _minB, _maxB;
            this.Project(edges, _axis, out _minA, out _maxA);
            this.Project(other, _axis, out _minB, out _maxB);

            if (_maxA < _minB || _maxB < _minA)
                return true;
        }

        return false;
    }

    private void Project(Vector2[] polygon, Vector2 axis, out float min, out float max)
    {
        min = max = Vector2.Dot(polygon[0], axis);
        for (int i = 1; i < polygon.Length; i++)
        {
            float _p = Vector2.Dot(polygon[i], axis);
            min = Mathf.Min(min, _p);
            max = Mathf.Max(max, _p);
        }
    }

    public override void Draw()
    {
        if (this._player == null)
        {
            return;
        }

        Gizmos.color = Color.green;
        this.DrawPolygon(this.GetShipPolygon(), this._player.transform.position.z);
        for (int i = 0; i < this._coins.Count; i++)
        {
            if (this._coins[i].IsActive())
            {
                this.DrawPolygon(this.GetCoinPolygon(this._coins[i]), this._coins[i].transform.position.z);
            }
        }
    }

    private void DrawPolygon(Vector2[] polygon, float z)
    {
        for (int i = 0; i < polygon.Length; i++)
        {
            Vector2 _a = polygon[i];
            Vector2 _b = polygon[(i + 1) % polygon.Length];
            Gizmos.DrawLine(new Vector3(_a.x, _a.y, z), new Vector3(_b.x, _b.y, z));
        }
    }
}
