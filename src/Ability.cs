using UnityEngine;
using System.Collections.Generic;

//references
//http://www.youtube.com/watch?v=neYiarzvAs4&feature=BFa&list=HL1281530447&lf=mh_lolz

public abstract class Ability : MonoBehaviour, IEventObserver
{
    /// <summary>
    /// Read by PopulateData as the level index for every per-level cooldown lookup.
    /// </summary>
    public int m_CurrentLevel;
    public Sprite m_Icon;
    protected AbilityType m_Type; //use to determine what to do on firing

    /// <summary>
    /// Prefab only; CreateIndicator clones it, and the clone is what GetIndicator returns.
    /// </summary>
    public GameObject m_Indicator;      //Fire Prediction Line
    private GameObject m_MyIndicator;

    protected Transform m_Invoker;           //Who used the ability
    protected Animator m_InvokerAnimator;    //Play player animation on aim and fire
    protected NetworkCharacterView m_InvokerCharacter;
    protected LayerMask m_LayerMask;         //What the ability can collide with (players, enemies etc)
    public float m_SelfCooldown;            //Used when this player uses ability
    public float m_OtherCooldown;			//Used when the opposing players uses the ability
    public float m_MaxCooldown;             //Maximum Cooldown
	public float m_InitialCooldown;         //Initial cooldown on game start

	// Turn based testing
	// Usually, this gets set to false; only an ability that
	// is explicitly designed to end the turn should have this
	// flag set to true. It is up to the game scene to respect
	// this; the ability turn view is the part affected by this
	// by not moving to a new turn in the event of an ability
	// calling ApplyCooldown first.
	//
	// Other abilities can have their own logic that cause a
	// turn end further in the game. In these cases, they will
	// have their own logic calling the EventID.FinishTurn in
	// the EventManager.
	public bool m_EndsTurn;
	public bool m_ShowsThroughInvisiblity;
	
	public OverviewTrigger m_OverviewTrigger;
	public float m_OverviewDelay;
	public float m_Prediction = 1.0f;
	public float m_MinZoom = 5f;
	public float m_MaxZoom = 20f;
	public float m_FixedZoom = 10f;
	
    /// <summary>
    /// Counts down to zero and is never left negative: per frame in real-time play, per ended turn
    /// in turn-based play.
    /// </summary>
    protected float m_CurrentCooldown;      //Current Cooldown
    /// <summary>
    /// Denominator for GetCooldownPercent. It is only captured when a cooldown starts from zero, so
    /// raising a running cooldown keeps the old base.
    /// </summary>
    protected float m_LastCooldown;         //Last cooldown for percent display
    protected GameOptions m_GameOptions;
    protected PlayerUI m_PlayerUI;
    protected CameraControl m_CameraControl;             //Used to zoom in and out of screen on testfire
	
	public bool m_UseAimingLine = true;

    //Analytics Info
    public string m_AbilityInfoName;
    public string m_AbilityInfoType;
    public string m_AbilityInfoDescription;
	
	public GameObject m_SpawnableObject;

    public abstract void DrawTrajectory();
    /// <summary>
    ///Calculates the aim vector and drawback power the ability would need to be fired with to hit a target
    /// </summary>
    /// <param name="targetPos">Target position.</param>
    /// <param name="arcPredictionSecs">Arc prediction time.</param>
    /// <param name="outAimVector">Out aim vector.</param>
    /// <param name="outDrawbackPower">Out drawback power.</param>
    public abstract void CalculatePerfectAimAndPower(Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower);

    public abstract bool TestFire(GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower);

    /// <summary>
    /// Derived abilities that override Start must call this base version, or the layer mask, UI,
    /// camera and cooldown are never set up.
    /// </summary>
    public virtual void Start()
    {
        // Casts in CalculateArcLine and CalculateStraightLine only see these five layers. The
        // TestFire linecasts do not use this mask.
        m_LayerMask = 1 << LayerMask.NameToLayer("Player") |
            1 << LayerMask.NameToLayer("Enemy") |
            1 << LayerMask.NameToLayer("World") |
            1 << LayerMask.NameToLayer("Dynamic") |
            1 << LayerMask.NameToLayer("Boundary");

        m_GameOptions = Tools.GetGameOptions();

        // Assigned after any field initialiser, so a subclass must set m_Type after calling
        // base.Start.
        m_Type = AbilityType.eUnknown;

        m_PlayerUI = GameObject.Find("MainCanvas").GetComponent<PlayerUI>();

        // Capped by m_MaxCooldown, so m_MaxCooldown must already hold its real value here or the
        // initial cooldown collapses to zero.
        SetCooldown(m_InitialCooldown);

        m_CameraControl = Camera.main.GetComponent<CameraControl>();

        // Turn-based play ticks cooldowns on turn end instead of per frame. Only one of the two
        // paths runs, decided by m_EnableTurnBasedGameplay.
        if (Tools.GetGameOptions().m_EnableTurnBasedGameplay)
        {
            EventManager.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
        }
    }

    public virtual void PopulateData(UserAsset uAsset)
    {
        // With database loading off, the serialized inspector values are kept untouched.
        if (DbConfig.LOAD_DATA_FROM_DATABASE == true)
        {
            m_CurrentLevel = uAsset.level;
            m_SelfCooldown = uAsset.assetState.GetFloatProperty(AssetStateProperty.SELF_COOL_DOWN_PROPERTY, m_CurrentLevel);
            m_OtherCooldown = uAsset.assetState.GetFloatProperty(AssetStateProperty.OTHER_COOL_DOWN_PROPERTY, m_CurrentLevel);
            m_MaxCooldown = uAsset.assetState.GetFloatProperty(AssetStateProperty.MAX_COOL_DOWN_PROPERTY, m_CurrentLevel);
        }
    }

    /// <summary>
    /// Set who is performing this ability
    /// </summary>
    public virtual void SetInvoker(Transform invoker)
    {
        m_Invoker = invoker;
        m_InvokerCharacter = m_Invoker.GetComponent<NetworkCharacterView>();

        m_InvokerAnimator = m_InvokerCharacter.m_Animator;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Cooldowns stay frozen until the match begins, so nothing is spent during the lobby.
        if (Tools.IsMultiplayerEnabled() && !Tools.HasMultiplayerStarted()) //Disable ability testing if multiplayer hasn't started
        {
            return;
        }

        UpdateCooldown();
    }

    public virtual bool OnEvent(EventID id, object payload)
	{
		switch (id)
		{
            case EventID.OnAnyPlayerTurnEnded:
			{
                if (m_CurrentCooldown > 0f && Tools.GetGameOptions().m_EnableTurnBasedGameplay)
                {
					// Subtracts the server's seconds-per-turn each turn and clamps at zero. For
					// example, 5 with 2 per turn goes 3, then 1, then 0.
					m_CurrentCooldown = Mathf.Max(m_CurrentCooldown -= MultiplayerCloud.GetInstance.SecondsCooldownPerTurn, 0.0f);
                }
				break;
			}
		}

		// Returning false lets other observers still receive the event.
		return false;
	}

    //Handle player cooldown
    private void UpdateCooldown()
    {
        if (m_CurrentCooldown > 0f && !Tools.GetGameOptions().m_EnableTurnBasedGameplay)
        {
            m_CurrentCooldown = Mathf.Max(m_CurrentCooldown -= Time.deltaTime, 0.0f);
        }
    }

    /// <summary>
    /// Only lengthens a cooldown; shorter values are ignored unless force is set. Force skips the
    /// m_MaxCooldown cap and m_LastCooldown, so the percent can exceed 1 after a forced raise.
    /// </summary>
    public void SetCooldown(float seconds, bool force = false)
    {
        if (seconds > m_CurrentCooldown)
        {
            float newSeconds = Mathf.Min(seconds, m_MaxCooldown);
            // Exact zero is reachable because both countdowns clamp with Mathf.Max.
            if (m_CurrentCooldown == 0)
            {
                m_LastCooldown = newSeconds;
            }
            m_CurrentCooldown = newSeconds;
        }

        if (force)
        {
            m_CurrentCooldown = seconds;
        }
    }

    //Get Current cooldown precent for UI
    public float GetCooldownPercent()
    {
        // Guards division by zero before any cooldown has started.
        if (m_LastCooldown > 0)
        {
            return m_CurrentCooldown / m_LastCooldown;
        }
        else
        {
            return 0;
        }
    }

    //Get Current cooldown turns (seconds) for UI
    public int GetCooldownTurns()
    {
        if (m_LastCooldown > 0)
        {
            // Truncates. For example, 2.9 remaining shows as 2, and 0.5 shows as 0 while still on
            // cooldown.
            return (int)m_CurrentCooldown;
        }
        else
        {
            return 0;
        }
    }

    public virtual void Aim(Vector3 aimVector, float drawbackPower)
    {
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetBool ("isAiming", true);
		
			// Angle between the aim and its flattened direction is always positive; the sign is
			// restored from aimVector.y below.
			float angle = Vector3.Angle (Tools.VectorToDirection (aimVector, 0f), aimVector);
		
			if (aimVector.y < 0)
				angle *= -1;
			
			m_InvokerAnimator.SetFloat ("aimAngle", angle);
		}
    }

    public virtual void DisableTrajectory()
    {
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetBool ("isAiming", false);
		}
    }

    //Either fires the ability or takes other action defined in derived classes
    public virtual bool TakeAction(Vector3 aimVector, float drawbackPower, bool onNetworkOriginator = true)
    {
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetBool ("doAction", true);
		}

        return true;
    }

    /// <summary>
    /// Each call adds a new instance without removing the previous one. A scene object named
    /// PlayerTransform2D must exist.
    /// </summary>
    public void CreateIndicator()
    {
        // Make an indicator for launch selection
        m_MyIndicator = Instantiate(m_Indicator) as GameObject;
        m_MyIndicator.transform.SetParent(GameObject.Find("PlayerTransform2D").transform, false);
        m_MyIndicator.transform.localPosition = Vector3.zero;
        // The prefab's scale is applied as the local scale under the new parent.
        m_MyIndicator.transform.localScale = m_Indicator.transform.localScale;
    }

    public GameObject GetIndicator()
    {
        return m_MyIndicator;
    }

    public virtual void OnSelectAbility()
    {
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetBool("doAction", false);
		}

        EventManager.GetInstance().SendEvent(EventID.OnSelectAbility, GetInstanceID());
    }

    public virtual void OnDeselectAbility()
    {

    }

    public LayerMask GetLayerMask()
    {
        return m_LayerMask;
    }

    public virtual float GetMaxArcDistance()
    {
        return 0f;
    }

    // Get Ability Type to what indicator should be shown
    public AbilityType GetAbilityType()
    {
        return m_Type;
    }

    # region Helper Functions

    /// <summary>
    /// flipDirection swaps the facing. An x of exactly 0 counts as left.
    /// </summary>
    protected void TurnInvoker(Vector3 aimVector, bool flipDirection)
    {
        if (aimVector.x > 0)
        {
            if (!flipDirection)
            {
                m_InvokerCharacter.LookRight();
            }
            else
            {
                m_InvokerCharacter.LookLeft();
            }
        }
        else
        {
            if (!flipDirection)
            {
                m_InvokerCharacter.LookLeft();
            }
            else
            {
                m_InvokerCharacter.LookRight();
            }
        }
    }

    /// <summary>
    /// Creates a LineRenderer and returns it
    /// </summary>
    /// <param name="vertexCount"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    protected LineRenderer CreateArcLine(int vertexCount, float width)
    {
        LineRenderer arcLine = gameObject.AddComponent<LineRenderer>();
        arcLine.castShadows = false;
        arcLine.receiveShadows = false;
        arcLine.material = Resources.Load<Material>("TrajectoryLine");
        arcLine.SetVertexCount(vertexCount);
        arcLine.SetWidth(width, width);
        arcLine.enabled = false;

        return arcLine;
    }

    /// <summary>
    /// Calculates the positions of the arc line and returns the endpoint of the line
    /// </summary>
    /// <param name="startPosition"></param>
    /// <param name="aimVector"></param>
    /// <param name="drawbackPower"></param>
    /// <param name="maxDistance"></param>
    /// <param name="arcLine"></param>
    /// <param name="arcPoints"></param>
    /// <returns></returns>
    protected Vector3 CalculateArcLine(Collider sourceCollider, Vector3 startPosition, Vector3 aimVector, float drawbackPower, int maxDistance, ref LineRenderer arcLine, int arcPoints)
    {
        float time = 0.0f;

        CapsuleCollider sourceCapsule = sourceCollider as CapsuleCollider;
        SphereCollider sourceSphere = sourceCollider as SphereCollider;
        BoxCollider sourceBox = sourceCollider as BoxCollider;

        List<Vector3> linePoints = new List<Vector3>();
        linePoints.Add(startPosition);

        Vector3 endPoint = startPosition;
        Vector3 prevEndPoint = startPosition;
        Vector3 finalEndPoint = startPosition;
        Vector3 hitPoint = startPosition;
        Vector3 hitNormal = Vector3.up;

        RaycastHit hit = new RaycastHit();
        bool hitSurface = false;

        //Calculate arcVelocity and magnitude needed to be thrown and exactly reach the target position, based on half how far is drawn back
        float arcVelocity = CalculateArcVelocity(maxDistance, drawbackPower);

        //2.Plot trajectory all arcPoints prediction times
        for (int i = 1; i < arcPoints && !hitSurface; i++)
        {

            // Uses m_Prediction, not an arcPredictionSecs argument. With 1.0 and 20 points, each
            // step is 0.05 s. The loop starts at 1, so at most arcPoints samples are produced in
            // total.
            time += m_Prediction / arcPoints;

            prevEndPoint = endPoint;

            //Position = StartVelocity*t + 0.5f*Gravity*t*t
            endPoint = startPosition + aimVector * arcVelocity * time + Physics.gravity * time * time * 0.5f;

            //Save line point
            linePoints.Add(endPoint);

            if (!hitSurface)
            {
                //Use Raycast offset by the ability collider's dimensions to check for collisions
                Vector3 rayDirection = Vector3.Normalize(endPoint - prevEndPoint);
                float rayDistance = Vector3.Magnitude(endPoint - prevEndPoint);

                // If Collider Capsule
                if (sourceCapsule)
                {
                    // Cast endpoints are sphere centres, so half the height minus the radius keeps
                    // the swept capsule the same size as the collider.
                    float offset = sourceCapsule.height / 2f - sourceCapsule.radius;
                    Vector3 capsuleBottom = prevEndPoint - new Vector3(0, offset, 0);
                    Vector3 capsuleTop = prevEndPoint + new Vector3(0, offset, 0);

                    if (Physics.CapsuleCast(capsuleBottom, capsuleTop, sourceCapsule.radius, rayDirection, out hit, rayDistance,
                    m_LayerMask))
                    {
                        finalEndPoint = hit.point;
                        hitNormal = hit.normal;
                        hitSurface = true;
                    }
                    else
                    {
                        finalEndPoint = endPoint;
                    }
                }
                // If Collider Sphere
                else if (sourceSphere)
                {
                    if (Physics.SphereCast(prevEndPoint, sourceSphere.radius, rayDirection, out hit, rayDistance,
                    m_LayerMask))
                    {
                        finalEndPoint = hit.point;
                        hitNormal = hit.normal;
                        hitSurface = true;
                    }
                    else
                    {
                        finalEndPoint = endPoint;
                    }
                }
                // If Collider Box
                else if (sourceBox)
                {
                    // A box is approximated by a sphere of half its largest side. For a 1x2x1 box
                    // the radius is 1.
                    float sourceColliderMaxRadius = Mathf.Max(sourceBox.size.x, sourceBox.size.y, sourceBox.size.z) / 2;
                    if (Physics.SphereCast(prevEndPoint, sourceColliderMaxRadius, rayDirection, out hit, rayDistance,
                    m_LayerMask))
                    {
                        finalEndPoint = hit.point;
                        hitNormal = hit.normal;
                        hitSurface = true;
                    }
                    else
                    {
                        finalEndPoint = endPoint;
                    }
                }
                else
                {
                    Debug.LogWarning(this.name + ":CalculateArcLine: Unsupported collider!");
                }


                // Save furthest point in x and y (thrown backwards or straight down)
                if (Mathf.Abs(finalEndPoint.x - startPosition.x) > Mathf.Abs(hitPoint.x - startPosition.x))
                {
                    hitPoint = new Vector3(finalEndPoint.x, hitPoint.y, hitPoint.z);
                }
                // x and y are tracked independently, so the returned point may combine values from
                // different samples.
                if (Mathf.Abs(finalEndPoint.y - startPosition.y) > Mathf.Abs(hitPoint.y - startPosition.y))
                {
                    hitPoint = new Vector3(hitPoint.x, finalEndPoint.y, hitPoint.z);
                }
            }
        }

        // ERROR in Arc draw. Stop creating line.
        int pointsCount = linePoints.Count;
        // Resizes the line to the points actually produced, which can be fewer than arcPoints
        // after an early hit.
        if (pointsCount > 1)
        {
            arcLine.SetVertexCount(pointsCount);
            for (int j = 0; j < pointsCount; j++)
            {
                arcLine.SetPosition(j, linePoints[j]);
            }
        }
        else
        {
            KiwiDebug.WarningMsg("ERROR: CalculateArcLine cannot draw a line with only one point!");
        }
        
        
        // Shows the collision marker only when a surface was hit. The position is still updated
        // either way.
        UpdateCollision(finalEndPoint, hitNormal, hitSurface);

        Debug.DrawRay(hitPoint, Vector3.up, Color.green);
        Debug.DrawRay(hitPoint, Vector3.forward, Color.blue);
        Debug.DrawRay(hitPoint, Vector3.right, Color.red);

        return hitPoint;
    }

    /*
     * Since a straight line is just a special case of arc line,
     * just call CalculateArcLine with 2 segments so that we are
     * only just drawing start to end point
     */
    protected Vector3 CalculateStraightLine(Collider sourceCollider, Vector3 startPosition, Vector3 aimVector, float drawbackPower, int maxDistance, ref LineRenderer arcLine)
    {
        CapsuleCollider sourceCapsule = sourceCollider as CapsuleCollider;
        SphereCollider sourceSphere = sourceCollider as SphereCollider;
        BoxCollider sourceBox = sourceCollider as BoxCollider;

        Vector3 endPoint = startPosition + aimVector * maxDistance;
        Vector3 hitPoint = endPoint;
        Vector3 hitNormal = Vector3.up;

        RaycastHit hit = new RaycastHit();
        bool hitSurface = false;
		
		Vector3 rayDirection = Vector3.Normalize(endPoint - startPosition);
		float rayDistance = Vector3.Magnitude(endPoint - startPosition);


		if (sourceCapsule)
        {
            float offset = sourceCapsule.height / 2f - sourceCapsule.radius;
            Vector3 capsuleBottom = startPosition - new Vector3(0, offset, 0);
            Vector3 capsuleTop = startPosition + new Vector3(0, offset, 0);

            if (Physics.CapsuleCast(capsuleBottom, capsuleTop, sourceCapsule.radius, rayDirection, out hit, rayDistance,
            m_LayerMask))
            {
                hitPoint = hit.point;
                hitNormal = hit.normal;
                endPoint = hitPoint;
                hitSurface = true;
            }
        }
        else if (sourceSphere)
        {
            if (Physics.SphereCast(startPosition, sourceSphere.radius, rayDirection, out hit, rayDistance,
            m_LayerMask))
            {
                hitPoint = hit.point;
                hitNormal = hit.normal;
                endPoint = hitPoint;
                hitSurface = true;
            }
        }
        else if (sourceBox)
        {
            float sourceColliderMaxRadius = Mathf.Max(sourceBox.size.x, sourceBox.size.y, sourceBox.size.z) / 2;
            if (Physics.SphereCast(startPosition, sourceColliderMaxRadius, rayDirection, out hit, rayDistance,
            m_LayerMask))
            {
                hitPoint = hit.point;
                hitNormal = hit.normal;
                endPoint = hitPoint;
                hitSurface = true;
            }
        }
        else
        {
            Debug.LogWarning(this.name + ":CalculateStraightLine: Unsupported collider!");
        }

        UpdateCollision(hitPoint, hitNormal, hitSurface);

        // Overwrites only the first two vertices and leaves the rest unchanged.
        arcLine.SetPosition(0, startPosition);
        arcLine.SetPosition(1, endPoint);

        Debug.DrawRay(hitPoint, Vector3.up, Color.green);
        Debug.DrawRay(hitPoint, Vector3.forward, Color.blue);
        Debug.DrawRay(hitPoint, Vector3.right, Color.red);

        return hitPoint;
    }

    private void UpdateCollision(Vector3 newPosition, Vector3 normal, bool show)
    {
        // Only the local player's aim drives the collision UI.
        if (m_Invoker.gameObject == Tools.GetPlayer())
        {
            if (show)
            {
                m_PlayerUI.ShowCollision();
            }
            else
            {
                m_PlayerUI.HideCollision();
            }

            //Show the hit point and normal (x=normal, y=bounce)
            m_PlayerUI.UpdateCollision(newPosition, normal);
        }
    }

    /// <summary>
    /// Computes sqrt(maxDistance * g * percentage / sin(90 degrees)). For example, 10 * 9.81 * 1
    /// gives about 9.9.
    /// </summary>
    protected float CalculateArcVelocity(int maxDistance, float percentage)
    {
        //to find how fast it was thrown:
        //we want how long known distance / percent the arm is drown back
        //we want initial velocity to throw it
        //s = ut + ½at2,  If it reaches max distance, at the end time t, distance S = maxDistance.
        //we want u (magnitude of the initial arc velocity vector)
        //but we don't know time, so formula rearranged:
        //u = sqrt(s*-a / sin(2B)), where ½at2 = s

        return Mathf.Sqrt(maxDistance * -Physics.gravity.y * (percentage / Mathf.Sin(90 * Mathf.Deg2Rad)));
    }


    /// <summary>
    /// Use quadratic kinematic equation to solve for launch and angle to 
    /// hit a specific target position based off gravity.
    /// </summary>
    /// <param name="targetPos">Target position.</param>
    /// <param name="arcPredictionSecs">Seconds of arc time prediction.</param>
    /// <param name="outAimVector">Aim vector.</param>
    /// <param name="outDrawbackPower">How much to drawback to get enough power.</param>
    protected void CalculatePerfectArcLine(Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower)
    {
        // Start is the collider centre, not the transform. This matches TestFireArcLine's origin.
        Vector3 sourcePos = m_Invoker.collider.bounds.center;
        //***YPos***
        //calculate Ypos of targetObj so that it works if shooting upwards and downwards
        //get center of object and distance from floor
        //can calculate height difference as well, but don't have to since is taken care
        //of in the formula

        //the y position of the ball at time t = Vy - 0.5 * g * t

        float heightDiff = (targetPos - sourcePos).y;

        float projTime = arcPredictionSecs;
        // Hard-coded 9.8 rather than Physics.gravity.y, so it only agrees with the trajectory
        // under default gravity.
        float gravityDrop = 9.8f * projTime * projTime * 0.5f;
        // Vertical start speed needed to rise heightDiff in projTime against gravity. For example,
        // with t 1 and heightDiff 0, Vy is 4.9.
        float Vy = (gravityDrop + heightDiff) / projTime;

        float xDiff = (targetPos - sourcePos).x;
        float Vx = xDiff / projTime;

        Vector3 aimVector = new Vector3(Vx, Vy, 0);
        //get high/low arc here if you wanted

        outAimVector = aimVector;
        // Returns 0 when GetMaxArcDistance is 0, which is the base class default.
        outDrawbackPower = CalculatePerfectArcPower(aimVector.magnitude, GetMaxArcDistance());

    }

    /// <summary>
    /// Calculate a perfect straight line by getting direction between source and target.
    /// </summary>
    /// <param name="targetPos">Target position.</param>
    /// <param name="outAimVector">Aim vector.</param>
    /// <param name="outDrawbackPower">Drawback power.</param>
    protected void CalculatePerfectStraightLine(Vector3 targetPos, ref Vector3 outAimVector, ref float outDrawbackPower)
    {
        // Unlike the arc version, measured from the transform position, and not normalized.
        Vector3 direction = (targetPos - m_Invoker.transform.position);
        outAimVector = direction;
        outDrawbackPower = 1.0f;
    }

    /// <summary>
    /// ***How to calculate aiming power from aim magnitude:***
    /// y = a + bx + cx2 ==> with b=0 and a=0 because the arc must start from the center of ally
    /// http://www.regentsprep.org/Regents/math/algtrig/ATP11/QuadraticModelquiz.htm
    /// get c where y = maxDistance , x = aimVector.Magnitude 
    /// </summary>
    /// <param name="aimMagnitude">Aim magnitude.</param>
    /// <param name="maxAbilityDistance">Max ability distance.</param>
    private float CalculatePerfectArcPower(float aimMagnitude, float maxAbilityDistance)
    {
        if (maxAbilityDistance == 0)
        {
            KiwiDebug.WarningMsg("WARNING: CalculatePerfectArcPower cannot calculate power with a max ability distance of zero!");
            return 0;
        }

        //Physics.gravity.y might be a minus number, so convert to positive and do this as y = a + bx + cx2 solving for c, and given b=0, a=0
        float reqDrawbackPower = (aimMagnitude * aimMagnitude * Mathf.Sin(90 * Mathf.Deg2Rad)) / -Physics.gravity.y / maxAbilityDistance;

        return reqDrawbackPower;
    }

    /// <summary>
    /// Rebuilds the arc with a fixed 20 points over arcPredictionSecs and unmasked linecasts. Hits
    /// on this ability's own object are skipped.
    /// </summary>
    protected bool TestFireArcLine(GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower)
    {
        bool result = false;

        //origin is the center of the current character
        Vector3 origin = m_Invoker.collider.bounds.center;

        //1.Init test fire values
        int arcPoints = 20;
        float time = 0.0f;

        Vector3 endPoint = origin;
        Vector3 prevEndPoint = origin;
        Vector3 furthestEndPoint = origin;
        Vector3 hitPoint = Vector3.zero;
        RaycastHit hit = new RaycastHit();
        bool hitSurface = false;


        //Calculate arcVelocity and magnitude needed to be thrown and exactly reach the target position, based on half how far is drawn back
        float arcVelocity = Mathf.Sqrt(GetMaxArcDistance() * -Physics.gravity.y * (drawbackPower / Mathf.Sin(90f * Mathf.Deg2Rad)));

        //2.Plot trajectory all arcPoints prediction times
        for (int i = 1; i <= arcPoints; i++)
        {

            //Time to arrive to this point, e.g. t in secs with 30 predictions, reach point 15 = .5 seconds
            //t = Dist/Speed
            time += arcPredictionSecs / arcPoints;

            //Save previous point
            prevEndPoint = endPoint;

            //Position = StartVelocity*t + 0.5f*Gravity*t*t
            endPoint = origin + (aimVector.normalized * arcVelocity * time) + (Physics.gravity * time * time * 0.5f);

            // Check for hit between previous line point and new line point
            if (!hitSurface)
            {
                if (Physics.Linecast(prevEndPoint, endPoint, out hit))
                {
                    //if (hit is collider from target ability, don't test line anymore
                    if (hit.collider.gameObject != gameObject)
                    {
                        hitPoint = hit.point;

                        //Stop searching for surface (can't examine all arcs since we don't know what gets hit)
                        hitSurface = true;
                        break;
                    }
                    else
                    {
                        hitPoint = endPoint;
                    }
                }
                else
                {
                    hitPoint = endPoint;
                }

                // Save furthest point in x and y (thrown backwards or straight down)
                if (Mathf.Abs(hitPoint.x - origin.x) > Mathf.Abs(furthestEndPoint.x - origin.x))
                {
                    furthestEndPoint = new Vector3(hitPoint.x, furthestEndPoint.y, furthestEndPoint.z);
                }
                if (Mathf.Abs(hitPoint.y - origin.y) > Mathf.Abs(furthestEndPoint.y - origin.y))
                {
                    furthestEndPoint = new Vector3(furthestEndPoint.x, hitPoint.y, furthestEndPoint.z);
                }
            }
        }

        // Hit target
        if (hitSurface && hit.collider.gameObject == target)
        {
            result = true;
        }

        // Not enough drawback power
        if (drawbackPower < m_Invoker.GetComponent<NetworkCharacterView>().m_MinAimingPower)
        {
            result = false;
        }


        // Too much drawback power
        if (drawbackPower > 1.0f)
        {
            result =  false;
        }
		
		

        return result;

    }

    protected bool TestFireStraightLine(GameObject target, Vector3 aimVector, float drawbackPower)
    {
        // Test range in world units along the aim direction, independent of any maxDistance.
        int straightLineMaxDistance = 99;

        bool result = false;

        RaycastHit hit = new RaycastHit();

        Vector3 frontPoint = aimVector.normalized * straightLineMaxDistance;
        bool hitSomething = Physics.Linecast(m_Invoker.collider.bounds.center, m_Invoker.collider.bounds.center + frontPoint, out hit);

        // Hit target
        if (hitSomething &&  hit.collider.gameObject == target)
        {
            result = true;
        }

        return result;
    }
    #endregion

    /// <summary>
    /// Unregisters from every event so the manager never calls back into a destroyed ability.
    /// </summary>
    public void OnDestroy()
    {
        EventManager.GetInstance().UnregisterForAllEvents(this);
    }

    //**Analytics***

    public string GetAbilityInfoName()
    {
        return m_AbilityInfoName;
    }

    public string GetAbilityInfoType()
    {
        return m_AbilityInfoType;
    }

    public string GetAbilityInfoDescription()
    {
        return m_AbilityInfoDescription;
    }
}
