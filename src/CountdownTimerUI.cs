using TMPro;
using UnityEngine;
using DG.Tweening;

public class CountdownTimerUI : MonoBehaviour
{
    public TextMeshProUGUI countdownText;

    private void OnEnable()
    {
        GameManager.GameStatusChanged += OnGameStatusChanged;
    }

    private void OnDisable()
    {
        GameManager.GameStatusChanged -= OnGameStatusChanged;
    }

    /// <summary>
    /// Each step scales in, holds, and scales out over 1.5s; four loops take 6s.
    /// </summary>
    private void OnGameStatusChanged(object sender, GameManager.GameStatus status)
    {
        if (status == GameManager.GameStatus.Countdown)
        {
            int countdownSeconds = 3;
            countdownText.text = countdownSeconds.ToString();
            countdownText.gameObject.SetActive(true);

            Sequence countdownSequence = DOTween.Sequence();
            countdownSequence
.Append(countdownText.transform.DOScale(1.5f, 0.5f).SetEase(Ease.OutBack))
.AppendInterval(0.5f)
.Append(countdownText.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack))
.OnStepComplete(() =>
{
    // The text changes after each loop, so 3 shows during the first loop; later
    // loops show 2, 1, then "Go!" during the last, since countdownSeconds is 3 before
    // decrementing.
    countdownText.text = (--countdownSeconds > 0) ? countdownSeconds.ToString() : "Go!";
})
.SetLoops(4)
.OnComplete(() =>
{
    // Hidden only after all four loops finish.
    countdownText.gameObject.SetActive(false);
});
        }
    }
}
