/*
 * Blinks the renderer's material between two colours once Activate runs: Update adds frame time
 * and flips the colour each time it passes the interval, and Trigger speeds the blinking up.
 */
using UnityEngine;

public class Blink : MonoBehaviour
{
    public Color m_OnColor;
    public Color m_OffColor;
    
    private bool m_Active = false;
    private float m_Timer = 0.0f;
    private float m_Interval = 1.0f;

    // Use this for initialization
    void Start()
    {
        renderer.material.color = m_OffColor;   
    }

    // Update is called once per frame
    void Update()
    {
        if (m_Active)
        {
            m_Timer += Time.deltaTime;

            if (m_Timer > m_Interval)
            {
                // Subtracting the interval instead of zeroing keeps the leftover time, so flips
                // stay evenly spaced.
                m_Timer -= m_Interval;
                renderer.material.color = (renderer.material.color == m_OnColor) ? m_OffColor : m_OnColor;
            }
        }
    }

    void Activate()
    {
        m_Active = true;
        renderer.material.color = m_OnColor;
    }

    void Trigger()
    {
        // Each call divides the interval by ten: 1.0 s, then 0.1 s, then 0.01 s.
        m_Interval *= 0.1f;
    }
}
