using UnityEngine;

public class PlayerInputScript : MonoBehaviour
{
    public delegate void SwipeHandler(float offset, float angleMultiplier, int moveCount, string direction);
    public static SwipeHandler OnSwipe = (a, b, c, d) => { };

    [SerializeField]
    private float _minSwipeDistance = 50f;
    [SerializeField]
    private float _doubleSwipeTime = .3f;

    private Vector3 _touchStart;
    private string _lastDirection = string.Empty;
    private float _lastSwipeTime;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
            _touchStart = Input.mousePosition;

        if (!Input.GetMouseButtonUp(0))
            return;

        float distance = Input.mousePosition.x - _touchStart.x;
        if (Mathf.Abs(distance) < _minSwipeDistance)
            return;

        string direction = distance > 0 ? "right" : "left";
        int moveCount = direction == _lastDirection && Time.time - _lastSwipeTime < _doubleSwipeTime ? 2 : 1;
        float offset = StaticMeasuresScript.Instance.GetBlockSize() * .55f;

        _lastDirection = direction;
        _lastSwipeTime = Time.time;

        OnSwipe(distance > 0 ? offset : -offset, 1, moveCount, direction);
    }
}
