/*
 * Player character on CharacterBase that lets aiming and firing go through only above a minimum
 * power, can ignore damage while invincible, and shows damage and heal feedback. The owning client
 * sends the player name to all clients as a buffered RPC, so clients joining later get it too.
 * Single-player games put the player on team 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : CharacterBase {

	public float m_MinPower = 0.3f;
	
	private bool m_bIsInvincible;
	
	void Start()
	{
        if (photonView.isMine)
        {
            // An unset or empty name falls back to the name in the game options.
            if (m_PlayerName == null || m_PlayerName == string.Empty)
            {
                photonView.RPC("SetPlayerName", PhotonTargets.AllBuffered, Tools.GetGameOptions().m_PlayerName);
            }
            else
            {
                photonView.RPC("SetPlayerName", PhotonTargets.AllBuffered, m_PlayerName);
            }
        }
		
    	base.Start();
		
		// this should/must be called after the character spawns so the TEAM is set.
		
		if (!Tools.IsMultiplayerEnabled()) {
			SetPlayerTeam(0);
		}
		
	}

    public override void PopulateData( UserAsset uAsset )
    {
        base.PopulateData( uAsset );

        if( DbConfig.LOAD_DATA_FROM_DATABASE )
        {
            // Replaces the inspector default with the database value for the current level.
            m_MinPower = uAsset.assetState.GetFloatProperty( AssetStateProperty.MIN_POWER_PROPERTY, m_CurrentLevel );
        }
    }
	
	void Update()
	{
		// call method on base class
    	base.Update();
	}
    public void Aim(Vector2 aimVector2D, float power)
    {
        // Power is clamped to 0..1, so 1.4 becomes 1 and -0.2 becomes 0; with the default minimum
        // of 0.3, a power of 0.2 takes the cancel branch.
        m_CurrentPowerFactor = Mathf.Min(Mathf.Max(power, 0), 1);

        if (m_CurrentPowerFactor > m_MinPower)
        {
            base.Aim(aimVector2D, m_CurrentPowerFactor);
            m_PlayerUI.HideIndicator();
        }
        else // Sending 0 cancels 
        {
            m_ActiveAbility.DisableTrajectory();
            m_PlayerUI.ShowIndicator();
        }
    }

    public void Action()
    {
        m_ActiveAbility.DisableTrajectory();

        // Only allow you to shoot if you didn't cancel the shot
        if (m_CurrentPowerFactor > m_MinPower)
        {
            // m_CurrentPowerFactor still holds the value from the last Aim call. An ability still
            // on cooldown only resets the camera and fires nothing.
            if (m_ActiveAbility.GetCooldownPercent() > 0f)
            {
                Camera.main.GetComponent<CameraControl>().Reset();
                return;
            }
            string roomName = (PhotonNetwork.room == null) ? ("singlePlayer") : (PhotonNetwork.room.name);
            Analytics.GetInstance.LogMinigameEvent(roomName, null, "fireAt", m_ActiveAbility.name, transform.position.ToString());
            base.Action();
        }
    }

    [RPC]
    public override void TakeDamageRPC(int amount)
    {
        if (m_bIsInvincible)
        {
            return;
        }

        base.TakeDamageRPC(amount);

        /*
        If we aren't in a multiplayer game, just check to see if this object is a player, instead of the network check if this is a player that isMine
        */
        if (!Tools.IsMultiplayerEnabled() || ((photonView.isMine == true) && (this.gameObject == Tools.GetPlayer())))
        {
            // The flash plays only on the client that owns this player and controls it, or on any
            // client in single player.
            if (amount > 0)
            {
                GameObject.Find("MainCanvas").transform.FindChild("DamageIndicator").GetComponent<Animator>().SetTrigger("bFlashDamageIndicator");
            }
        }
        if (this.gameObject == Tools.GetPlayer())
        {
            if (amount > 0)
            {
                GameObject textDamageNode = GameObject.Find("PlayerTransform2D").transform.FindChild("DamageOffset").FindChild("DamageNumber").gameObject;
                textDamageNode.GetComponent<Text>().text = amount.ToString();
                textDamageNode.GetComponent<Animator>().SetTrigger("bShowDamage");
            }
            else if (m_CurrentHealth < m_MaxHealth)
            {
                // Zero or negative amounts count as heals, so an amount of -15 shows "15". The
                // heal number appears only while health is below max, checked after
                // base.TakeDamageRPC has run.
                GameObject textHealNode = GameObject.Find("PlayerTransform2D").transform.FindChild("DamageOffset").FindChild("HealNumber").gameObject;
                textHealNode.GetComponent<Text>().text = (-amount).ToString();
                textHealNode.GetComponent<Animator>().SetTrigger("bShowDamage");
            }
        }

    }

    public void SetInvincibility(bool bIsInvincible)
    {
        m_bIsInvincible = bIsInvincible;
    }

}
