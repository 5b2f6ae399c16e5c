// Stand-in for DOTween: a sequence plays its tweens in turn on the engine's frames, and a tween
// sets its end value when its time is up.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public enum Ease { OutSine, InOutSine, OutBack, InBack }

public class Tween
{
    internal float duration;
    internal Action apply;
    public Tween SetEase(Ease ease) => this;
}

public static class DOTween
{
    static MonoBehaviour s_Runner;

    /// <summary>Plays the sequence from the next frame, once built.</summary>
    public static Sequence Sequence()
    {
        Sequence sequence = new Sequence();
        (s_Runner ??= new GameObject("DOTween").AddComponent<MonoBehaviour>()).StartCoroutine(sequence.Co_Play());
        return sequence;
    }

    public static Tween DORotate(this Transform transform, Vector3 endValue, float duration) =>
        new Tween { duration = duration, apply = () => transform.eulerAngles = endValue };

    public static Tween DOScale(this Transform transform, float endValue, float duration) =>
        new Tween { duration = duration, apply = () => transform.localScale = new Vector3(endValue, endValue, endValue) };
}

public class Sequence
{
    readonly List<Tween> m_Tweens = new();
    int m_Loops = 1;
    Action m_OnStepComplete, m_OnComplete;

    public Sequence Append(Tween tween) { m_Tweens.Add(tween); return this; }
    public Sequence AppendInterval(float interval) => Append(new Tween { duration = interval });
    public Sequence SetLoops(int loops) { m_Loops = loops; return this; }
    public Sequence OnStepComplete(Action action) { m_OnStepComplete = action; return this; }
    public Sequence OnComplete(Action action) { m_OnComplete = action; return this; }

    // One clock for the whole sequence, so that frames don't make its timing drift.
    internal IEnumerator Co_Play()
    {
        yield return null;
        float time = 0, end = 0;
        for (int loop = 0; m_Loops < 0 || loop < m_Loops; loop++)
        {
            foreach (Tween tween in m_Tweens)
            {
                for (end += tween.duration; time < end; time += Time.deltaTime) yield return null;
                tween.apply?.Invoke();
            }
            m_OnStepComplete?.Invoke();
        }
        m_OnComplete?.Invoke();
    }
}
