/*
 * Runs a timed capture of a 2D trigger zone and plays a looping jiggle animation. Players inside
 * are tracked in a list. Each capture is a coroutine that adds frame time to that player's stored
 * progress and reports progress as a 0–1 fraction. When the stored time reaches captureTime, it
 * raises the captured event.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ControlPoint : MonoBehaviour
{
    [SerializeField] private float captureTime = 60f; // Set to 60 seconds
    [SerializeField] private bool m_ResetsWhenPlayerLeaves;
    [SerializeField] private bool m_RequiresOnePlayer = true;
    [SerializeField] private Transform m_AnimationTransform;
    [SerializeField] private ParticleSystem candyExplosionEffect;

    public delegate void ControlPointCaptureStartedEvent(PlayerController player);
    public event ControlPointCaptureStartedEvent OnControlPointCaptureStarted;

    public delegate void ControlPointCaptureProgressEvent(PlayerController player, float progress);
    public event ControlPointCaptureProgressEvent OnControlPointCaptureProgress;

    public delegate void ControlPointCapturedEvent(PlayerController player);
    public event ControlPointCapturedEvent OnControlPointCaptured;

    /// <summary>
    /// Order matters: when exactly one player remains, the exit handler restarts capture for index
    /// 0.
    /// </summary>
    private List<PlayerController> playersInZone = new List<PlayerController>();
    /// <summary>
    /// Seconds of capture per player. The value is kept between visits, so a returning player
    /// resumes where they left off.
    /// </summary>
    private Dictionary<PlayerController, float> playerCaptureProgress = new Dictionary<PlayerController, float>();

    private void Start()
    {
        PlayJiggleAnimation();
    }

    void PlayJiggleAnimation()
    {
        // The cycle rotates through 5, -4, 2 and 0 degrees on z over 0.54s, then pauses 1s.
        // SetLoops(-1) repeats it forever.
        Sequence animation = DOTween.Sequence();

        animation
.Append(m_AnimationTransform.DORotate(new Vector3(0, 0, 5), 0.15f).SetEase(Ease.OutSine))
.Append(m_AnimationTransform.DORotate(new Vector3(0, 0, -4), 0.14f).SetEase(Ease.InOutSine))
.Append(m_AnimationTransform.DORotate(new Vector3(0, 0, 2), 0.13f).SetEase(Ease.InOutSine))
.Append(m_AnimationTransform.DORotate(new Vector3(0, 0, 0), 0.12f).SetEase(Ease.InOutSine))
.AppendInterval(1f)
.SetLoops(-1);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        PlayerController player = other.GetComponent<PlayerController>();

        if (player == null) return;

        // A second collider on the same player adds no duplicate entry and no second capture.
        if (playersInZone.Contains(player)) return;

        playersInZone.Add(player);

        // The entering player is still listed, so a running capture sees a count of 2 at its next
        // frame check and stops.
        if (m_RequiresOnePlayer && playersInZone.Count > 1) return;

        StartCoroutine(Co_CapturePoint(player));
    }

    IEnumerator Co_CapturePoint(PlayerController player)
    {
        OnControlPointCaptureStarted?.Invoke(player);
        Debug.Log("Player " + player.name + " started capturing the Control Point.");

        if (!playerCaptureProgress.ContainsKey(player))
        {
            playerCaptureProgress[player] = 0;
        }

        candyExplosionEffect.Emit(10);

        // Resumes from stored progress. With captureTime 60 and 30s stored, the first progress
        // event reports about 0.5.
        float elapsedTime = playerCaptureProgress[player];
        bool hasEmittedEffect = false;

        while (elapsedTime < captureTime)
        {
            // Stops without raising the captured event. Progress already stored stays in the
            // dictionary.
            if (!playersInZone.Contains(player) || (m_RequiresOnePlayer && playersInZone.Count > 1))
            {
                yield break;
            }

            elapsedTime += Time.deltaTime;
            playerCaptureProgress[player] = elapsedTime;

            // Broadcast progress
            OnControlPointCaptureProgress?.Invoke(player, elapsedTime / captureTime);

            // Emits once each time elapsed time falls into the first 0.1s of a 2s period. At 4.03
            // it emits, at 4.05 the flag blocks it, and at 4.12 the flag resets.
            if (elapsedTime % 2.0f < 0.1f) // Check every 2 seconds
            {
                if (!hasEmittedEffect)
                {
                    Debug.Log("Emitting candy explosion effect");
                    candyExplosionEffect.Emit(5); // Emit additional candy effect periodically
                    hasEmittedEffect = true;
                }
            }
            else if (elapsedTime % 2.0f >= 0.1f)
            {
                hasEmittedEffect = false;
            }

            yield return null;
        }

        Debug.Log("Control Point Captured by " + player.name);
        OnControlPointCaptured?.Invoke(player);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        PlayerController player = other.GetComponent<PlayerController>();

        if (player == null) return;

        if (!playersInZone.Contains(player)) return;

        playersInZone.Remove(player);

        // The player's entry is kept but set to zero, so the next capture starts over.
        if (m_ResetsWhenPlayerLeaves) playerCaptureProgress[player] = 0;

        // The remaining player gets a new capture coroutine that resumes from their stored
        // progress.
        if (m_RequiresOnePlayer && (playersInZone.Count == 1))
            StartCoroutine(Co_CapturePoint(playersInZone[0]));
    }
}
