/*
 * Turns a Walk aim into a flight velocity that is applied to the invoker's rigidbody every physics
 * step while this ability is active and off cooldown.
 */
using UnityEngine;

public class Fly : Walk
{
    Vector3 m_FlyVector = Vector3.zero;
    const float m_Gravity = 9.8f;
    public override void Aim(Vector3 aimVector, float drawbackPower)
    {
        base.Aim(aimVector, drawbackPower);
        m_FlyVector.x = m_WalkSpeed * -aimVector.x * drawbackPower;
        m_FlyVector.y = m_WalkSpeed * aimVector.y * drawbackPower * m_Gravity;
        m_FlyVector.z = 0;
        // Downward aims are clamped so flight only lifts or holds level, never pushes down.
        if (m_FlyVector.y < 0)
        {
            m_FlyVector.y = 0;
        }
    }

    public override void DisableTrajectory()
    {
        base.DisableTrajectory();
        m_FlyVector = Vector3.zero;
    }

    void FixedUpdate()
    {
        if (m_InvokerCharacter != null && GetCooldownPercent() == 0 && m_InvokerCharacter.GetActiveAbility() == this)
            m_Invoker.rigidbody.velocity = m_FlyVector;

    }
}
