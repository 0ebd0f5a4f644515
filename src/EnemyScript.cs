using UnityEngine;

/// <summary>
/// Computer opponent. Once a cooldown ends it picks attack or move at random, aims at the player
/// for m_AimTime seconds, then fires.
/// </summary>
public class EnemyScript : CharacterBase {

    /// <summary>
    /// Chances are percentages compared with Random.Range(0, 100), so 75 means about three in four
    /// decisions attack.
    /// </summary>
    public float m_ChanceToAttack = 75.0f;
    public float m_ChanceToMove = 50.0f;
    public float m_CooldownTime = 10.0f;
    public float m_AimTime = 5.0f;
	/// <summary>
	/// Zero turns off the random distance error, which gives exact aim.
	/// </summary>
	public float m_AimRadius = 0.0f;

    float m_CurrentCooldown;
    float m_CurrentAimTime;
    bool m_bIsAttacking;
    bool m_bIsAiming;

	protected override void Start () 
    {
		base.Start();
        m_CurrentCooldown = m_CooldownTime;
        m_CurrentAimTime = m_AimTime;
        m_bIsAttacking = false;
        m_bIsAiming = false;

        // Offline the opponent is always placed on team 1.
        if( !Tools.IsMultiplayerEnabled() )
        {
            SetPlayerTeam( 1 );
        }
	}

    public override void PopulateData(UserAsset uAsset)
    {
        base.PopulateData(uAsset);

        // With database loading off, the inspector values stay.
        if (DbConfig.LOAD_DATA_FROM_DATABASE)
        {
            // initialize properties from user asset
            m_ChanceToAttack = uAsset.asset.GetFloatProperty(AssetProperty.CHANCE_TO_ATTACK_PROPERTY);
            m_ChanceToMove = uAsset.asset.GetFloatProperty(AssetProperty.CHANCE_TO_MOVE_PROPERTY);
            m_CooldownTime = uAsset.asset.GetFloatProperty(AssetProperty.COOLDOWN_TIME_PROPERTY);
            m_AimTime = uAsset.asset.GetFloatProperty(AssetProperty.AIM_TIME_PROPERTY);
            m_AimRadius = uAsset.asset.GetFloatProperty(AssetProperty.AIM_RADIUS_PROPERTY);
        }
    }

    void Update()
    {
        // In a networked game the opponent stays idle until the match has started.
        if(Tools.IsMultiplayerEnabled() && !Tools.HasMultiplayerStarted())
        {
            return;
        }

		//If the player doesn't exist, hold fire!
		if(Tools.GetPlayer() == null)
			return;

        base.Update();
		// No decisions are made once the player's health is zero or below.
		if(Tools.GetPlayer().GetComponent<PlayerScript>().m_CurrentHealth <= 0 )//if player is dead
        	return;

        if (m_CurrentCooldown > 0.0f)
        {
            m_CurrentCooldown -= Time.deltaTime; //count down to think again
        }
        else if (!m_bIsAttacking)
        { 
            // select action
            float result = Random.Range(0.0f, 100.0f); //determines attack or move
            if (result < m_ChanceToAttack)
            {
                // Slot 1 is used as the attack and slot 0 as the move. A slot is selected only
                // when it exists and is not already active.
                if ((m_AbilityInstances.Length >= 2) &&
                    (m_ActiveAbility != m_AbilityInstances[1])) // abilityInstance is the attack ability
                {
                    SelectAbility(1);
                }
                m_bIsAttacking = true;
            }
            else
            {
                m_CurrentCooldown = m_CooldownTime;

                // select action
                result = UnityEngine.Random.Range(0.0f, 100.0f); //moving
                if (result < m_ChanceToMove)
                {
                    if ((m_AbilityInstances.Length >= 1) && //abilities affect what moves are possible
                        (m_ActiveAbility != m_AbilityInstances[0]))
                    {
                        SelectAbility(0);
                    }
                    // Movement goes through AttackPlayer as well, so the move ability is aimed and
                    // triggered by Action in the same way as an attack.
                    m_bIsAttacking = true;
                }
                else
                {
                    m_CurrentCooldown = m_CooldownTime;
                }
            }
        }

        if (m_bIsAttacking)
            AttackPlayer();
    }

    void AttackPlayer()
    {
        if (!m_bIsAiming)
        {
			// The aim is computed once per attack, then reapplied every frame until the aim timer
			// runs out.
			CalculatePerfectAim(3.0f);
            m_bIsAiming = true;
        }
        Aim(m_PerfectAimVector,m_PerfectPower);

        if (m_CurrentAimTime > 0.0f)
        {
            m_CurrentAimTime -= Time.deltaTime;
        }
        else
        {
            m_bIsAiming = false;
            m_bIsAttacking = false;
            m_CurrentAimTime = m_AimTime;

            Action();
            // After firing, the next decision waits a fixed 5 seconds, not m_CooldownTime.
            m_CurrentCooldown = 5.0f;
        }
    }

    void CalculatePerfectAim(float secs)
    {
        //only returns a 2 dimensional vector.
        //assumes user is changing z to rotate around.
        Vector3 playerPos = Tools.GetPlayer().transform.position;
		float heightDiff = (playerPos - transform.position).y;//using the y axis, find the difference between the attacker and the player (how far up)

        // secs is the intended flight time. The vertical speed is (0.5*g*t² + height)/t, so 3 s
        // gives 44.1 and, with zero height difference, yVel 14.7.
        float halfGrav = 9.8f * secs * secs * 0.5f ;

       	float yVel = (halfGrav + heightDiff) / secs;

        //we want to apply a random variance to our perfect aim handicapping the enemy difficulty
		float distanceDiff = (playerPos - transform.position).magnitude;//find how far away the attacker is from the player
        if(m_AimRadius != 0.0f)
        {
            // The error is uniform within ±m_AimRadius of the distance, so a radius of 2 at
            // distance 10 gives 8 to 12.
            distanceDiff += Random.Range(m_AimRadius * -1.0f, m_AimRadius);
        }

        // Horizontal speed uses the full straight-line distance, height included.
        float xVel = distanceDiff/secs;

        Vector3 launchVelocity = new Vector3(xVel, yVel, 0);//this is where the attack will go

        // The speed's magnitude sets the power and the normalized vector sets the direction.
        CalculatePerfectPower(launchVelocity.magnitude);
        m_PerfectAimVector = launchVelocity.normalized;

        //Let's factor in whether the camera is flipped, which would require
        //us to flip the x value of our vector.
        CameraControl camController = GameObject.Find("MainCamera").GetComponent<CameraControl>();

        // x is negated when the player is on the +x side with the camera unflipped, or on the -x
        // side with it flipped.
        if ((!camController.m_bFlipZAxis && (playerPos - transform.position).x > 0) ||
            (camController.m_bFlipZAxis && (playerPos - transform.position).x < 0)
            )
        {
            m_PerfectAimVector.x *= -1;
        }
    }

    void CalculatePerfectPower(float launchSpeed)
    {
        float gravity = 20.0f;

        float angle = 90.0f;

        //DistanceToShoot * distanceToShoot * sin(90) / - gravity / gravity
        float power = launchSpeed * launchSpeed * Mathf.Sin(angle * Mathf.Deg2Rad) / -Physics.gravity.y / gravity;
        // Power is clamped to 0..1, so every speed above the threshold fires at full power.
        m_PerfectPower = Mathf.Clamp(power, 0.0f, 1.0f);
    }
}
