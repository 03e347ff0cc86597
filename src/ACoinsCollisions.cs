/*
 * Base for coin-collision checks, plus a tip-point helper.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ACoinsCollisions
{
    protected PlayerScript _player;
    protected List<CoinScript> _coins = new List<CoinScript>();

    public abstract void CheckCoinsCollision();
    public abstract void Draw();

    /// <summary>
    /// Offset by extents.y along up rotated counter-clockwise by angle degrees: 0 gives (x, y +
    /// extents.y), 90 gives (x - extents.y, y).
    /// </summary>
    public static Vector2 GetCollisionPoint(Vector2 position, Bounds size, float angle)
    {
        float _height = size.extents.y * Mathf.Cos(angle * Mathf.Deg2Rad);
        float _width = size.extents.y * Mathf.Sin(angle * Mathf.Deg2Rad) * -1;

        return new Vector2(position.x + _width, position.y + _height);
    }
}
