/*
 * Subtracts incoming damage from m_Health. The first time health reaches zero or below, it sends
 * TakeAction and/or Destruct as the TriggerBase flags allow.
 */
using UnityEngine;

// The virtual override for generic actions triggered by the Trigger abstract class
public class DamageTrigger : TriggerBase 
{
    public int   m_Health;

    bool   m_Destroyed;

    public void TakeDamage(DamageData data)
    {
        // The cast truncates toward zero, so a damage of 2.9 removes 2 health.
        int iDamageAmount = (int)data.m_DamageAmount;

        m_Health -= iDamageAmount;
        if( false == m_Destroyed &&  m_Health <= 0 )
        {
            m_Destroyed = true;

            if( TakeActionOnTrigger ) {
                SendMessage( "TakeAction" , null, SendMessageOptions.DontRequireReceiver);
            }

            if( DestroyOnTrigger ) {
                SendMessage( "Destruct" );
            }
        }
    }

}
