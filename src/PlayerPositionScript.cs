/*
 * Slides the player ship sideways on swipes, tilts it while it travels, and shows or hides it as
 * runs start, continue and end. Each swipe sets a target x clamped to the screen width and
 * restarts a position coroutine that eases toward it. That coroutine starts a separate tilt
 * coroutine, which eases the rotation back to level, only for single moves or a change of
 * direction.
 */
using System.Collections;
using UnityEngine;

public class PlayerPositionScript : MonoBehaviour
{
    [SerializeField]
    private float _turnSpeed = 1;
    [SerializeField]
    private float _turnPow = .33f;
    [SerializeField]
    private float _turnAngle = 25;
    [SerializeField]
    private float _turnAngleSpeed = 1;
    [SerializeField]
    private float _turnAnglePow = .33f;

    private Animator _player;
    private IEnumerator _turnCoroutine, _turnAngleCoroutine;
    private float _posX;
    private int _moveCount;
    private string _lastDirection = string.Empty;

    private void Awake()
    {
        _player = GetComponent<Animator>();
        _posX = 0;

        Camera mainCam = Camera.main;
        // The bottom edge of the orthographic view plus one block size, lowered by .17 units; z
        // puts the ship one unit in front of the camera.
        transform.position = new Vector3(0, (-mainCam.orthographicSize + StaticMeasuresScript.Instance.GetBlockSize()) - .17f, mainCam.transform.position.z + 1);

        PlayerInputScript.OnSwipe += Move;
        BlockScript.OnWrongBlockChanged += HideShip;
        TutorialScript.OnTutorialFinished += ShowShip;
        HomePanelScript.OnContinueClicked += ReShowShip;
    }

    private void OnDestroy()
    {
        PlayerInputScript.OnSwipe -= Move;
        BlockScript.OnWrongBlockChanged -= HideShip;
        TutorialScript.OnTutorialFinished -= ShowShip;
        HomePanelScript.OnContinueClicked -= ReShowShip;
    }

    public void Move(float offset, float angleMultiplier, int moveCount, string direction)
    {
        Camera mainCam = Camera.main;
        // Half the visible width minus 0.4 of a block keeps the ship on screen. For example, size
        // 5 at aspect 0.5 with a block of 1 gives 2.5 - 0.4 = 2.1.
        float maxOffset = (mainCam.orthographicSize * mainCam.aspect) - (StaticMeasuresScript.Instance.GetBlockSize() * .4f);

        _moveCount = Mathf.Clamp(moveCount, moveCount, 2);

        float newPosX = Mathf.Clamp(_posX + offset, -maxOffset, maxOffset);
        
        // At an edge the clamp returns the same x, so nothing moves and no sound plays.
        if (_posX == newPosX)
            return;

        SFXControllerScript.Instance.Play("move");
        _posX = newPosX;

        if (_turnCoroutine != null)
            StopCoroutine(_turnCoroutine);

        _turnCoroutine = TurnCoroutine(newPosX, angleMultiplier, moveCount, direction);
        StartCoroutine(_turnCoroutine);
    }

    public void ResetPositionAfterTutorial()
    {
        _posX = 0;

        _turnCoroutine = TurnCoroutine(_posX, 0, 1, string.Empty);
        StartCoroutine(_turnCoroutine);
    }

    public void ResetPositionRotation()
    {
        _posX = 0;

        transform.position = new Vector3(0, transform.position.y, transform.position.z);
        transform.rotation = Quaternion.identity;
    }

    private IEnumerator TurnCoroutine(float newPosX, float angleMultiplier, int moveCount, string direction)
    {
        Vector3 oldPos = transform.localPosition, newPos = transform.localPosition;
        newPos.x = newPosX;

        float t = 0;
        float angle = _turnAngle * angleMultiplier;

        // Moving right gives a negative z tilt, and moving left a positive one.
        if (newPosX > transform.localPosition.x)
            angle *= -1;

        // More moves in one swipe make the slide shorter: with _turnSpeed 1 and moveCount 2 it
        // lasts 0.5 s.
        float modifier = 1f / moveCount;

        // Repeated moves in the same direction leave the running tilt alone instead of snapping
        // back to the full angle.
        if(moveCount == 1 || direction != _lastDirection)
        {
            if (_turnAngleCoroutine != null)
                StopCoroutine(_turnAngleCoroutine);

            _turnAngleCoroutine = TurnAngleCoroutine(angle);
            StartCoroutine(_turnAngleCoroutine);
        }

        _lastDirection = direction;

        // The clamp lets t land exactly on the limit, which ends the loop. An exponent of .33
        // eases out, so most of the distance is covered early.
        while(t != _turnSpeed * modifier)
        {
            yield return null;

            t = Mathf.Clamp(t + Time.smoothDeltaTime, 0, _turnSpeed * modifier);
            transform.localPosition = Vector3.Lerp(oldPos, newPos, Mathf.Pow(t / (_turnSpeed * modifier), _turnPow));
        }
    }

    private IEnumerator TurnAngleCoroutine(float angle)
    {
        Quaternion oldRot = Quaternion.Euler(0, 0, angle), newRot = Quaternion.identity;
        float t = 0;

        // The _moveCount field is read every frame, so a later Move changes this duration mid-way.
        while (t != _turnAngleSpeed * _moveCount)
        {
            yield return null;

            t = Mathf.Clamp(t + Time.smoothDeltaTime, 0, _turnAngleSpeed * _moveCount);
            transform.localRotation = Quaternion.Lerp(oldRot, newRot, Mathf.Pow(t / (_turnAngleSpeed * _moveCount), _turnAnglePow));
        }
    }
    public void ShowShip()
    {
        ResetPositionRotation();
        _player.SetTrigger("start");
    }

    private void ReShowShip()
    {
        ResetPositionRotation();
        _player.SetTrigger("resurrection");

    }

    private void HideShip(BlockScript block)
    {
        // Stops both the slide and the tilt, so the ship explodes where it was hit.
        StopAllCoroutines();

        SFXControllerScript.Instance.Play("explode");
        _player.SetTrigger("die");
    }

    public void HideShip()
    {
        _player.SetTrigger("die");
        ResetPositionRotation();
    }
}
