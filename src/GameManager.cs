/*
 * Announces the round's status through a static event. Start ties the control point's capture to
 * GameOver and announces Countdown. A coroutine then announces Playing once m_CountdownTime
 * seconds of frame time have passed.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the round: counts down, then plays until the control point is captured.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameStatus { Countdown, Playing, GameOver }

    /// <summary>
    /// This event is static, so listeners hear every GameManager, and they must subscribe before
    /// Start runs to receive Countdown.
    /// </summary>
    public static event EventHandler<GameStatus> GameStatusChanged;

    [SerializeField] private ControlPoint m_ControlPoint;
    [SerializeField] private float m_CountdownTime = 6f; // CountdownTimerUI's four 1.5s loops

    private void Start()
    {
        m_ControlPoint.OnControlPointCaptured += player => SetStatus(GameStatus.GameOver);
        SetStatus(GameStatus.Countdown);
        StartCoroutine(Co_Countdown());
    }

    IEnumerator Co_Countdown()
    {
        float elapsedTime = 0;
        while (elapsedTime < m_CountdownTime)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        SetStatus(GameStatus.Playing);
    }

    void SetStatus(GameStatus status)
    {
        GameStatusChanged?.Invoke(this, status);
    }
}
