/*
 * Runs the pre-game countdown after the tutorial reports it has finished: half a second later it
 * plays the ready sound, starts the countdown animation and raises OnCountdownStarted, then raises
 * OnCountdownEnded once the animation time has passed.
 */
using UnityEngine;
using System.Collections;

public class CountdownScript : MonoBehaviour
{
    public delegate void CountdownHandler();
    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public static CountdownHandler OnCountdownStarted = () => { };
    public static CountdownHandler OnCountdownEnded = () => { };

    [SerializeField]
    Animator _countDown;

    [SerializeField]
    private float _startAnimationTime = 2f;

    void Awake()
    {
        TutorialScript.OnTutorialFinished += CountdownStart;
    }

    void OnDestroy()
    {
        TutorialScript.OnTutorialFinished -= CountdownStart;
    }

    void CountdownStart()
    {
        StartCoroutine(ShowGameplayUI());
    }

    IEnumerator ShowGameplayUI()
    {
        yield return new WaitForSeconds(0.5f);

        SFXControllerScript.Instance.Play("ready_steady");
        _countDown.SetTrigger("start");
        OnCountdownStarted();
        // With the default 2 s, OnCountdownEnded is raised 2.5 s after the tutorial finished.
        yield return new WaitForSeconds(_startAnimationTime);
        OnCountdownEnded();
    }
}
