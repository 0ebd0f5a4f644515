/*
 * Keeps a damageable team objective in step across the network and on screen. Damage from any
 * other team is scaled by the game's damage multiplier and applied through TakeDamageRPC, either
 * directly offline or on every client via Photon. Each hit spawns a damage popup and updates a
 * status bar, and the result is reported to GameManager. At zero health the objective reports its
 * destruction and removes its status bar. Offline it is destroyed at once; online the owner
 * broadcasts DestroyObjective, which plays the destroy animation and particles, and Cleanup later
 * removes it. InitializeStatus must run before any damage, because TakeDamageRPC writes to the
 * status bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class DestructibleObjective : Photon.MonoBehaviour {

    /// <summary>
    /// Starting and current health. Start copies the starting value into m_MaxHealth, and
    /// TakeDamageRPC never lets it drop below zero.
    /// </summary>
    public int      m_Health = 100;
    public int      m_PointsForDestruction = 1;
    public int      m_TeamID;

    public GameObject m_DestructionParticleSystem;

    private StatusBarUI m_MyStatusUI;
    /// <summary>
    /// Copied from m_Health in Start and used as the divisor in GetNormalizedHealth.
    /// </summary>
    private int         m_MaxHealth;
    private Animator    m_Animator;

    // Use this for initialization
    void Start()
    {
        // With the default of 100, later hits are measured against 100.
        m_MaxHealth = m_Health;
    }

    /// <summary>
    /// Builds the status bar, parents it to the canvas, colours it and fills it from the current
    /// health ratio. It relies on Start having set m_MaxHealth first.
    /// </summary>
    public void InitializeStatus( Color myColor )
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/PlayerStatusUI")) as GameObject;
        // Passing false keeps the prefab's local layout under the canvas instead of its world
        // position.
        go.transform.SetParent( GameObject.Find("MainCanvas/DrawBelow").transform, false );

        m_MyStatusUI = go.GetComponent<StatusBarUI>();
        SetStatusTarget( gameObject.transform );
        m_MyStatusUI.Initialize( myColor );
		m_MyStatusUI.SetFillAmount( GetNormalizedHealth() );

        m_Animator = GetComponent<Animator>();
        if( m_Animator == null )
        {
            Debug.LogWarning( "Expected an Animator Component on " + gameObject.name + "!" );
        }
    }
	
	public void TakeDamage( DamageData data )
    {
        // The int cast truncates. For example, 30 damage × 1.5 gives 45, while 1 × 0.5 gives 0.
        int damageAmount = (int)(data.m_DamageAmount * Tools.GetGameOptions().m_DamageMultiplier); // multiply amount of damage done to an objective

        // Hits from the objective's own team are dropped here and never reach the RPC.
        if ( m_TeamID != data.m_InvokerTeamID )
        {
            if(!Tools.IsMultiplayerEnabled())
            {
                TakeDamageRPC(damageAmount, data.m_InvokerName, data.m_InvokerTeamID);
            }
            else
            {
                // Every client runs TakeDamageRPC on its own copy, so each one shows the popup and
                // subtracts the health itself.
                photonView.RPC("TakeDamageRPC", PhotonTargets.All, damageAmount, data.m_InvokerName, data.m_InvokerTeamID);
            }
            
        }
    }

    [RPC]
    public void TakeDamageRPC(int amount, string attackerName, int attackerTeam)
    {
        // A crystal already destroyed takes no more hits while it waits for Cleanup.
        if ( m_Health == 0 )
        {
            return;
        }

        // Because of the clamp, health lands exactly on 0 and never below it. With 20 health, 45
        // damage becomes 20, and a negative amount becomes 0.
        amount = Mathf.Clamp( amount, 0, m_Health );

        // A zero hit shows no popup, but it still updates the bar and is still reported as damage.
        if ( amount > 0 )
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/DamageOffset")) as GameObject;
            go.transform.SetParent( GameObject.Find("MainCanvas/DrawBelow").transform, false );
            go.GetComponent<FollowTarget2D>().SetTarget( gameObject.transform );
            // set text to how much damage is being taken
            Transform child = go.transform.FindChild("DamageNumber");
            child.GetComponent<Text>().text = amount.ToString();

            go.GetComponent<Animator>().SetTrigger("bShowDamage");
        }

        m_Health -= amount;

		m_MyStatusUI.SetFillAmount( GetNormalizedHealth() );

        // Reached only by the hit that takes health to exactly 0. The guard at the top of the
        // method stops any later hits.
        if ( m_Health == 0 )
        {
            GameManager.GetInstance.ReportObjectiveDamage( m_TeamID, amount, true, m_PointsForDestruction );

            if( m_MyStatusUI != null )
            {
                Destroy( m_MyStatusUI.gameObject );
            }

            // Offline, the object is destroyed immediately. Online, only the owning view
            // broadcasts DestroyObjective, so the effect is sent once.
            if(!Tools.IsMultiplayerEnabled())
            {
                Destroy(gameObject);
            }
            else if(photonView.isMine)
            {
                //We've destroyed this objective, so send out an RPC to clear it on all network instances
                photonView.RPC("DestroyObjective", PhotonTargets.All, null);
            }

            //Destroyer gets to show name as well as a status message displaying it
            //----------------------------------------------------------------------
            string destroyerName = string.Empty;
            // An attacker on the local team is shown with the local player's name; any other
            // attacker is shown with the opponent's name.
            int friendlyTeamID = GameManager.GetInstance.GetMyTeamID();

            if(attackerTeam == friendlyTeamID)
            {
                destroyerName = Tools.GetGameOptions().m_PlayerName;
            }
            else
            {
                destroyerName = MultiplayerCloud.GetInstance.GetOpponentName();
            }

            GUIManager.GetInstance.DisplayTeamStatusMessage(attackerTeam, destroyerName, "DESTROYED A CRYSTAL!", "+" + m_PointsForDestruction + " POINTS!");
        }
        else
        {
            // A non-lethal hit passes false, reporting damage without a destruction.
            GameManager.GetInstance.ReportObjectiveDamage( m_TeamID, amount, false, m_PointsForDestruction );
        }
    }

    /// <summary>
    /// The owner writes its health each sync, and the other clients overwrite theirs with it.
    /// </summary>
    void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info )
    {
        if( stream.isWriting )
        {
            stream.SendNext( m_Health );
        }
        else
        {
            m_Health = (int)stream.ReceiveNext();
        }
    }

    public void SetStatusTarget( Transform target )
    {
        m_MyStatusUI.SetTarget( target );
    }

	public float GetNormalizedHealth()
	{
		// For example, 40 out of 100 gives 0.4, which is used as the bar's fill amount.
		return ((float)m_Health / (float)m_MaxHealth);
	}

    void OnDestroy()
    {
        // Sends the instance ID so that listeners can tell which objective was removed.
        Singleton<EventManager>.GetInstance().SendEvent( EventID.OnCrystalSmashed, GetInstanceID() );
    }

    [RPC]
    void DestroyObjective()
    {
        // Only plays the effects. The object stays in the scene until Cleanup is called.
        m_Animator.SetTrigger("doDestroy");

        if(m_DestructionParticleSystem)
        {
            Instantiate(m_DestructionParticleSystem,transform.position,transform.rotation);
        }
    }

    public void Cleanup()
    {
        Destroy(gameObject);
    }
}
