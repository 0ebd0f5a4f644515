using UnityEngine;

public class Killzone : MonoBehaviour
{
    /// <summary>
    /// Damage lands at most once per cooldown: a hit sets m_bDamageDealt, and the next Update
    /// restarts the cooldown at one second.
    /// </summary>
    private float m_Cooldown = 0.0f;
    public int m_DamageAmount = 1;
    private bool m_bDamageDealt = false;
    private DamageData m_DamageData;

    // Use this for initialization
    void Start()
    {
        // m_DamageAmount is read only here, so changing it after Start does not change the damage
        // dealt.
        m_DamageData.m_DamageAmount = m_DamageAmount;
        m_DamageData.m_InvokerName = "Killzone";
        m_DamageData.m_InvokerTeamID = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_Cooldown > 0.0f)
        {
            m_Cooldown -= Time.deltaTime;
        }

        if (m_bDamageDealt)
        {
            m_Cooldown = 1.0f;
            m_bDamageDealt = false;
        }
    }

    /// <summary>
    /// The cooldown is only set in the next Update, so every overlap handled before then still
    /// deals damage.
    /// </summary>
    void OnTriggerStay(Collider victim)
    {
        NetworkCharacterView characterView = victim.gameObject.GetComponent<NetworkCharacterView>();

        // Deal damage if not under cooldown and if the other object is a character
        if (m_Cooldown <= 0.0f && characterView != null) 
        {
            //In multiplayer, only the owner of the hitscript can apply damage
            if (Tools.IsMultiplayerEnabled() && characterView.photonView.isMine || !Tools.IsMultiplayerEnabled())
            {
                // && binds tighter than ||: damage applies when this client owns the victim's
                // view, or always when multiplayer is off.
                characterView.TakeDamage(m_DamageData);
                m_bDamageDealt = true;
            }
        }
    }
}
