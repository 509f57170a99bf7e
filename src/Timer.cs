/*
 * One Timer object, made on first use, keeps its own clock from frame deltas. AddDelayFunc queues
 * a function due at that clock plus the delay, and each Update runs and drops every due function
 * in the order it was added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Runs functions once after a delay of frame time.</summary>
public class Timer : MonoBehaviour
{
    private static Timer s_instance;
    private float m_time;
    private List<KeyValuePair<float, Action>> m_funcs = new List<KeyValuePair<float, Action>>();

    public static void AddDelayFunc(float delay, Action func)
    {
        if (s_instance == null)
        {
            s_instance = new GameObject("Timer").AddComponent<Timer>();
        }
        s_instance.m_funcs.Add(new KeyValuePair<float, Action>(s_instance.m_time + delay, func));
    }

    void Update()
    {
        m_time += Time.deltaTime;
        // Due functions are collected and removed before any of them runs, so a function queued
        // during a run waits at least until the next Update.
        List<KeyValuePair<float, Action>> due = m_funcs.FindAll(f => f.Key <= m_time);
        m_funcs.RemoveAll(f => f.Key <= m_time);
        foreach (KeyValuePair<float, Action> f in due)
        {
            f.Value();
        }
    }
}
