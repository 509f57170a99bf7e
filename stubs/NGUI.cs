// Stand-in for NGUI's tweeners (UITweener, TweenPosition, TweenScale) and its UICamera: a tween
// samples from -> to over its duration, one step a frame while enabled, then disables itself and
// calls back. UICamera is a bare behaviour.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    private float m_factor;
    private bool m_forward = true;
    private Action m_onFinished;

    public float tweenFactor { get { return m_factor; } }

    public void SetOnFinished(Action callback) { m_onFinished = callback; }

    public void Play(bool forward)
    {
        m_forward = forward;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        m_factor = m_forward ? 0f : 1f;
        Sample(m_factor, false);
    }

    public void Sample(float factor, bool isFinished) { OnUpdate(factor, isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// Steps at a constant rate with no delay, curve or repeat, unlike NGUI's UITweener, whose
    /// animation curve and Loop or PingPong styles shape the tween.
    /// </summary>
    protected void Update()
    {
        m_factor = Mathf.Clamp(m_factor + (m_forward ? 1 : -1) * Time.deltaTime / duration, 0f, 1f);
        bool finished = m_forward ? m_factor >= 1f : m_factor <= 0f;
        Sample(m_factor, finished);
        if (finished)
        {
            enabled = false;
            if (m_onFinished != null) m_onFinished();
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from, to = new Vector3(1, 1, 1);

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class UICamera : MonoBehaviour
{
}
