/*
 * Scales the ship to the size given by the shared measures and registers it with the collision
 * manager. It exposes a polygon of collider points and the sprite's bounds.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class PlayerScript : MonoBehaviour
{
    public Vector2[] Collider;

    private Bounds _bounds;
    public Bounds PlayerBounds { get { return _bounds; } }

    private void Awake()
    {
        transform.localScale = Vector3.one * StaticMeasuresScript.Instance.GetShipSize();
        // The points are offsets from the ship's position and are scaled in place, so the gizmo
        // drawn before play shows the unscaled shape.
        for (int i = 0; i < Collider.Length; i++)
            Collider[i] *= StaticMeasuresScript.Instance.GetShipSize();

        // Captured once, after scaling.
        _bounds = GetComponent<SpriteRenderer>().bounds;

        CollisionManagerScript.Instance.RegisterPlayer(this);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // The edge from the last point back to the first closes the polygon; the ship's rotation
        // is not applied to the points.
        Gizmos.DrawLine(new Vector3(transform.position.x + Collider[0].x, transform.position.y + Collider[0].y, transform.position.z), new Vector3(transform.position.x + Collider[Collider.Length - 1].x, transform.position.y + Collider[Collider.Length - 1].y, transform.position.z));

        for (int i = 0; i < Collider.Length - 1; i++)
        {
            Vector3 from = new Vector3(transform.position.x + Collider[i].x, transform.position.y + Collider[i].y, transform.position.z);
            Vector3 to = new Vector3(transform.position.x + Collider[i + 1].x, transform.position.y + Collider[i + 1].y, transform.position.z);

            Gizmos.DrawLine(from, to);
        }
    }
}
