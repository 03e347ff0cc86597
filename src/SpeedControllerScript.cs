/*
 * Derives the game speed from a logarithmic curve over a base that grows with each proper block,
 * and broadcasts each new speed. It keeps the size of the last speed step, exposed as
 * SpeedAdditive. The speed resets on play and is cut by 30% after a continue.
 */
using UnityEngine;

public class SpeedControllerScript : MonoBehaviour
{
    public delegate void SpeedHandler(float currentSpeed);
    public static SpeedHandler OnSpeedChanged = (a) => { };

    private float _speedAdditive = .1f;
    private float _logBase = 1.02f;
    private float _logMulti = .85f;
    private float _logOffset = 53;
    private float _offset = 200;

    private float _initSpeed = 1;
    private float _speedBase = 1;

    float _newSpeedAdditive = 1;
    public float SpeedAdditive { get { return _newSpeedAdditive; } }

    private void Awake()
    {
        // Wider screens make the base grow faster per block.
        _speedAdditive *= Camera.main.aspect;
        HomePanelScript.OnContinueClicked += SlowDownAfterContinue;
        BlockScript.OnProperBlockChanged += ChangeSpeedMultiplier;
        HomePanelScript.OnPlayClicked += ResetSpeed;
    }

    private void OnDestroy()
    {
        HomePanelScript.OnContinueClicked -= SlowDownAfterContinue;
        BlockScript.OnProperBlockChanged -= ChangeSpeedMultiplier;
        HomePanelScript.OnPlayClicked -= ResetSpeed;
    }

    public void Start()
    {
        _initSpeed = 1;
        _speedBase = 1;
        _newSpeedAdditive = 1;
        OnSpeedChanged(_initSpeed);
    }

    private void SlowDownAfterContinue()
    {
        // Applies only once the base passes 1.5; the base, step and speed all shrink by 0.7, but
        // listeners hear of it only at the next block.
        if (_speedBase > 1.5f)
        {
            _speedBase *= .7f;
            _newSpeedAdditive *= .7f;
            _initSpeed *= .7f;
        }
    }

    private void ChangeSpeedMultiplier(BlockScript block)
    {
        _speedBase += _speedAdditive;
        _newSpeedAdditive = _initSpeed;
        
        // speed = (log base 1.02 of (base + 53) - 200) * 0.85. For example, at aspect 0.5625 the
        // first block gives a base of 1.05625 and a speed of about 1.27, a step of about 0.27 from
        // 1.
        _initSpeed = (Mathf.Log((_speedBase + _logOffset), _logBase) - _offset) * _logMulti;
        _newSpeedAdditive = _initSpeed - _newSpeedAdditive;

        OnSpeedChanged(_initSpeed);
    }

    private void ResetSpeed()
    {
        _initSpeed = 1;
        _speedBase = 1;
        _newSpeedAdditive = 1;
        OnSpeedChanged(_initSpeed);
    }
}
