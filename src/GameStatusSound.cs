/*
 * Starts its audio clip when the game status changes to the chosen status, and stops it on any
 * other status.
 */
using UnityEngine;

public class GameStatusSound : MonoBehaviour
{
    public GameManager.GameStatus gameStatus;
    public AudioSource audioSource;

    void Awake()
    {
        GameManager.GameStatusChanged += OnGameStatusChanged;
    }

    void OnDestroy()
    {
        GameManager.GameStatusChanged -= OnGameStatusChanged;
    }

    void OnGameStatusChanged(object sender, GameManager.GameStatus status)
    {
        Debug.Log("GameStatusSound received status: " + status);
        // Each status change is handled, so a matching status restarts the clip from the
        // beginning.
        if (status == gameStatus)
        {
            audioSource.Play();
        }
        else
        {
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
        }
    }
}
