/*
 * Drives the game camera, which either follows a target character at an offset or eases out to an
 * overview framing the whole map. Start derives field-of-view angles, framing distances, drag
 * speed and the overview position from the camera and the "ImageTerrainQuad" collider, then
 * registers for turn and character events. OnEvent and the public methods only change shared
 * state: target, offset, overview flag and trigger. LateUpdate reads that state each frame and
 * eases position and rotation toward it. An overview trigger can end a follow in the overview once
 * the target is gone, stops moving or a timer runs out.
 */
using System;
using UnityEngine;

public class CameraControl : MonoBehaviour, IEventObserver {
	//Offsets from target
	public Vector3 m_CameraPosition;
	/// <summary>
	/// Length of m_CameraPosition at Start; scales the framing distances.
	/// </summary>
	private float m_CameraDistance;
	/// <summary>
	/// Extra shift added on top of the follow or overview position; zeroed when the overview is
	/// switched and on Reset.
	/// </summary>
	private Vector3 m_CameraOffset;

	//Rotation
	private Quaternion m_DefaultRotation;

	//Position
	private GameObject m_Target; //the target who's position is orbited
	/// <summary>
	/// Last known target position; kept when the target becomes null, so the camera holds there.
	/// </summary>
	private Vector3 m_TargetPosition;

	//Scaling / Zooming
	private float m_ZoomDistance; //stores the distance to scale everything to.

	/// <summary>
	/// Set to m_ZoomDistance; converts a drag delta into world units in MoveZoomCamera.
	/// </summary>
	private float m_DragSpeed; //stored converted speed
	
	//Panning fit
	private float m_HalfFovX; //in radians
	private float m_HalfFovY; //in radians
	private float m_FrameDistanceX; //in units for drag
	private float m_FrameDistanceY; //in units for drag
	public bool m_bFlipZAxis = true;

	//Smoothing
	public float m_LerpSpeed= 6.0f;
	
	//dragging deadzone
	public float m_DragDeadzone = 1.0f;
	
	//flag
	private bool m_RightBias = true;

	void Start () {
		Singleton<EventManager>.GetInstance ().RegisterForEvent(this, EventID.OnLocalPlayerTurnEnded);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnRemotePlayerTurnEnding);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSelectionChanged);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSetInvisibilityTrue);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnLocalPlayerActionTaken);

		//Multiple
		m_CameraDistance = m_CameraPosition.magnitude;
		m_CameraOffset = Vector3.zero;

		//Rotation
		m_DefaultRotation = camera.transform.rotation;

        m_TargetPosition = Vector3.zero;
        
        //Panning to Fit
        float fovY = camera.fieldOfView * Mathf.Deg2Rad;
        // Horizontal FOV from vertical FOV and aspect: with 60° vertical and aspect 16/9, tan 30°
        // × 1.778 ≈ 1.026, giving about 91.5° horizontal.
        float fovX = 2.0f * Mathf.Atan(Mathf.Tan(fovY / 2) * camera.aspect);

        m_HalfFovY = fovY / 2.0f;
        m_HalfFovX = fovX / 2.0f;

        // Eighty percent of half the visible extent at the follow distance; distance 10 and half
        // FOV 45.7° give 10 × 1.026 × 0.8 ≈ 8.2 units.
        m_FrameDistanceX = m_CameraDistance * Mathf.Tan(m_HalfFovX) * 0.8f;
        m_FrameDistanceY = m_CameraDistance * Mathf.Tan(m_HalfFovY) * 0.8f;

        //Pinch Zoom
        Bounds imageQuadBounds = GameObject.Find("ImageTerrainQuad").collider.bounds;
        // Half the diagonal of the map quad. The scene must contain an object named
        // "ImageTerrainQuad" with a collider, or Start throws.
        m_ZoomDistance = imageQuadBounds.size.magnitude / 2.0f;
        m_DragSpeed = m_ZoomDistance;
        
        //Overview set up        
        m_Overview = true;
        // The camera starts in overview with no trigger pending.
        overviewTrigger = OverviewTrigger.Disabled;
        overviewTimer = 0.0f;
        stoppedFrames = 0;

        // Fits the width when the map is wider than the screen's aspect, else the height. The Z
        // position is negative so the camera sits in front of the map looking along +Z: half-size
        // divided by tan(halfFov).
        if (imageQuadBounds.size.x / imageQuadBounds.size.y > camera.aspect)
        {
            // A map 20 units wide with a half horizontal FOV of 45.7° gives z ≈ -(10 / 1.026) ≈
            // -9.75.
            overviewPosition = new Vector3(imageQuadBounds.center.x,
                                           imageQuadBounds.center.y,
                                           (imageQuadBounds.size.x / 2.0f) / Mathf.Tan(m_HalfFovX) * -1);
        }
        else
        {
            overviewPosition = new Vector3(imageQuadBounds.center.x,
                                           imageQuadBounds.center.y,
                                           (imageQuadBounds.size.y / 2.0f) / Mathf.Tan(m_HalfFovY) * -1);
        }
        
        // The plane z = 0 facing -Z; CameraDistance measures to it along the view direction.
        m_DistancePlane = new Plane(Vector3.back, Vector3.zero);

        m_PlayerUI = GameObject.Find("MainCanvas").GetComponent<PlayerUI>();
  }

    public bool OnEvent(EventID id, System.Object payload)
    {
        switch (id)
        {
            case EventID.OnLocalPlayerActionTaken:
                {
                    // Adds half the follow position again, so the camera sits at 1.5 ×
                    // m_CameraPosition from the target, farther back along the same direction.
                    m_CameraOffset = m_CameraPosition * 0.5f;
                    break;
                }
            case EventID.OnLocalPlayerTurnEnded:
                {
                    // Set from the end of the local turn until the remote turn is ending; while
                    // set, selection changes switch the camera between following and overview.
                    remoteTurnZooming = true;                    
                    break;
                }
            case EventID.OnRemotePlayerTurnEnding:
                {
                    remoteTurnZooming = false;    
                    break;
                }
            case EventID.OnCharacterSelectionChanged:
                {
                    if (remoteTurnZooming)
                    {
                        if (!((NetworkCharacterView)payload).IsInvisible())
                        {
                            // DisableOverview resumes the touch reminder and the call below
                            // suspends it again, so this order leaves it suspended while
                            // following.
                            DisableOverview();
                            GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>().m_InSelectionMode = false;
                            m_PlayerUI.SuspendTouchReminder();
                            SetTarget(((NetworkCharacterView)payload).gameObject);
                            m_CameraOffset = m_CameraPosition * 0.5f;
                        }                        
                        else
                        {
                            // An invisible character is not followed; the camera drops the target
                            // and returns to the overview.
                            SetTarget(null);
                            EnableOverview();
                        }
                    }                    
                    else
                    {
                        // Outside the remote turn only the target changes, so if the overview is
                        // on the camera stays in it.
                        SetTarget(((NetworkCharacterView)payload).gameObject);
                    }
                    break;
                }
            case EventID.OnCharacterSetInvisibilityTrue:
                {
                    // The target is dropped only when the character that turned invisible is the
                    // one being followed.
                    if (remoteTurnZooming && m_Target == ((NetworkCharacterView)payload).gameObject)
                    {
                        SetTarget(null);
                        EnableOverview();
                    }                    
                    break;
                }
            case EventID.OnAnyPlayerTurnEnded:
                {
                    EnableOverview();                    
                    break;
                }
        }
        
        return false;
    }
	
	/// <summary>
	/// Runs after every Update of the frame. Each frame covers Time.deltaTime × m_LerpSpeed of the
	/// remaining gap: with speed 6 at 60 fps that is 0.1 while following and 0.05 in overview, so
	/// the camera eases in rather than snapping.
	/// </summary>
	void LateUpdate () {

        EvaluateOverviewTrigger();

		if (m_Target != null) {
			m_TargetPosition = m_Target.transform.position;
		}
        
        if (m_Overview)
        {
            transform.position = Vector3.Lerp(transform.position, overviewPosition + m_CameraOffset, Time.deltaTime * m_LerpSpeed * 0.5f);
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.deltaTime * m_LerpSpeed * 0.5f);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, m_TargetPosition + m_CameraPosition + m_CameraOffset, Time.deltaTime * m_LerpSpeed);
            transform.rotation = Quaternion.Lerp(transform.rotation, m_DefaultRotation, Time.deltaTime * m_LerpSpeed);
        }
	}

    /// <summary>
    /// Polled once per frame from LateUpdate to decide when a pending follow should end in the
    /// overview; Disabled does nothing.
    /// </summary>
    void EvaluateOverviewTrigger()
    {
        switch (overviewTrigger)
        {
            case OverviewTrigger.GoesNull:
                {
                    if (m_Target == null)
                    {
                        EvaluateOverview();
                    }
                    break;
                }
            case OverviewTrigger.StopsMoving:
                {
                    Rigidbody targetBody = null;

                    if (m_Target == null)
                    {
                        // With no target or no Rigidbody there is nothing to watch, so the trigger
                        // is cleared and the camera keeps its current mode.
                        ClearOverviewTrigger();
                    }
                    else
                    {
                       targetBody = m_Target.GetComponent<Rigidbody>();
                    }

                    if (targetBody == null)
                    {
                        ClearOverviewTrigger();
                    }
                    else
                    {
                        if (targetBody.velocity.magnitude < 0.1f)
                        {
                            // The target must stay below 0.1 speed for more than 5 frames in a
                            // row.
                            stoppedFrames++;
                        }
                        else
                        {
                            stoppedFrames = 0;
                        }

                        if (stoppedFrames > 5)
                        {
                            stoppedFrames = 0;
                            EvaluateOverview();
                        }
                    }
                    break;
                }
            case OverviewTrigger.Timer:
                {
                    overviewTimer -= Time.deltaTime;

                    if (overviewTimer <= 0.0f)
                    {
                        EnableOverview();
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// If time is left on overviewTimer, the trigger becomes a countdown; otherwise the overview
    /// starts now. For example, SetTarget(x, StopsMoving, 2) waits for x to settle, then 2 seconds
    /// more.
    /// </summary>
    void EvaluateOverview()
    {
        if (overviewTimer > 0)
        {
            overviewTrigger = OverviewTrigger.Timer;
        }
        else
        {
            EnableOverview();
        }
    }

    /// <summary>
    /// Also zeroes the timer, so a later EvaluateOverview would enable the overview at once.
    /// </summary>
    void ClearOverviewTrigger()
    {
        overviewTrigger = OverviewTrigger.Disabled;
        overviewTimer = 0.0f;
    }

	/// <summary>
	/// Pulls the camera back just enough to keep two points in frame. Only the part of each axis
	/// span beyond the framing distance counts. It becomes a backward move by dividing by tan of
	/// the half FOV and scaling by 1.25, and the larger axis wins. A span of 12 on x with frame 8.2
	/// leaves 3.8, and 3.8 / 1.026 × 1.25 ≈ 4.6 units back.
	/// </summary>
	public void ZoomFitPoints(Vector3 source, Vector3 target) {
		float distanceX = Mathf.Max(Mathf.Abs(target.x - source.x) - m_FrameDistanceX, 0);
		float distanceY = Mathf.Max(Mathf.Abs(target.y - source.y) - m_FrameDistanceY, 0);

		//get close to the direction of the located object.
        Vector3 offsetX = transform.forward * -1.25f * (distanceX / Mathf.Tan(m_HalfFovX));
        Vector3 offsetY = transform.forward * -1.25f * (distanceY / Mathf.Tan(m_HalfFovY));
        
		Vector3 offset = offsetX.sqrMagnitude > offsetY.sqrMagnitude ? offsetX : offsetY;

		SetOffset(offset);
	}

    /// <summary>
    /// Without cut, LateUpdate eases toward the new target; cut snaps there at once, including the
    /// current offset.
    /// </summary>
    public void SetTarget(GameObject target, bool cut = false) {
		m_Target = target;

		if (cut && m_Target != null) {
			transform.position = m_Target.transform.position + m_CameraPosition + m_CameraOffset;
		}
	}

    /// <summary>
    /// With trigger Disabled the call changes nothing, not even the target; otherwise it also arms
    /// the overview trigger, with time as the extra wait.
    /// </summary>
    public void SetTarget(GameObject target, OverviewTrigger trigger, float time, bool cut = false)
    {
        if (trigger != OverviewTrigger.Disabled)
        {
            m_Target = target;
            overviewTrigger = trigger;
            overviewTimer = time;

            if (cut && m_Target != null)
            {
                transform.position = m_Target.transform.position + m_CameraPosition + m_CameraOffset;
            }
        }
    }

	public GameObject GetTarget() {
		return m_Target;
	}

	/// <summary>
	/// Replaces the offset rather than adding to it: the drag delta is negated and scaled by
	/// m_DragSpeed. A delta.x of -0.1 with drag speed 15 gives offset.x 1.5, past the default
	/// deadzone of 1, so the local player looks right and the right bias is set. Offsets within
	/// ±deadzone leave the bias unchanged.
	/// </summary>
	public void MoveZoomCamera(Vector3 positionDelta) {
		//used for panning
		m_CameraOffset = new Vector3(-positionDelta.x * m_DragSpeed, -positionDelta.y * m_DragSpeed, 0.0f);

		if(m_CameraOffset.x > m_DragDeadzone) //RIGHT
		{
			
			GameObject player = Tools.GetPlayer();
			if(player != null)
			{
				player.GetComponent<NetworkCharacterView>().LookRight();
			}
			
			m_RightBias = true;
		}
		if(m_CameraOffset.x < (m_DragDeadzone * -1)) //LEFT
		{
			GameObject player = Tools.GetPlayer();
			if(player != null)
			{
				player.GetComponent<NetworkCharacterView>().LookLeft();
			}
			
			m_RightBias = false;
		}

    }

	public void LookLeft() {
		//check if camera is behind player, do nothing if so.
		if (m_CameraPosition.x > 0.0f) {
			// Mirrors the follow position across the target's x, keeping y and z.
			m_CameraPosition = new Vector3(-m_CameraPosition.x, m_CameraPosition.y, m_CameraPosition.z);
		}
	}

	public void LookRight() {
		if (m_CameraPosition.x < 0.0f) {
			m_CameraPosition = new Vector3(-m_CameraPosition.x, m_CameraPosition.y, m_CameraPosition.z);
		}
	}
    
    /// <summary>
    /// Restores the side chosen by the last drag past the deadzone, follows the local player again
    /// and drops any offset; the overview flag and trigger are left as they are.
    /// </summary>
    public void Reset()
    {                
        if(m_RightBias)
        {            
            LookRight();
        }
        if(!m_RightBias)
        {
            LookLeft();
        }
        
        m_Target = Tools.GetPlayer();
        m_CameraOffset = Vector3.zero;
    }

    public void SetOffset(Vector3 newOffset) {
        // Ignored unless the current target is a character on the local player's team, which
        // includes the case of no target at all.
        if (TargetIsMyTeam() == false)
        {
            return;
        }
		m_CameraOffset = newOffset;
	}

    public void EnableOverview()
    {        
        // Clearing the trigger first stops a pending countdown from firing again later.
        ClearOverviewTrigger();
        m_CameraOffset = Vector3.zero;
        m_PlayerUI.SuspendTouchReminder();
        m_Overview = true;
    }

    public void DisableOverview()
    {        
        m_CameraOffset = Vector3.zero;
        m_PlayerUI.ResumeTouchReminder();
        m_Overview = false;
    }

    public float CameraDistance()
    {
        Ray ray = new Ray(transform.position, transform.forward);
        float distance;
        m_DistancePlane.Raycast(ray, out distance);

        return distance;    
    }

    /// <summary>
    /// Maps camera distance linearly from nearDistance–farDistance onto nearValue–farValue as a
    /// uniform scale. farDistance is raised to the camera distance when exceeded, so beyond it the
    /// result is farValue; below nearDistance nothing clamps. With near 10, far 50 and values 1 to
    /// 3, distance 30 gives 20/40 × 2 + 1 = 2, and distance 5 gives 0.75.
    /// </summary>
    public Vector3 CameraDistanceScale(float nearValue, float farValue, float nearDistance, float farDistance)
    {
        float cameraDistance = CameraDistance();

        if (cameraDistance > farDistance)
        {
            farDistance = cameraDistance;
        }

        float scale = (cameraDistance - nearDistance) / (farDistance - nearDistance) * (farValue - nearValue) + nearValue;
    
        return new Vector3(scale, scale, scale);
    }

	//Destructor
	public void OnDestroy() {
        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
	}

    bool TargetIsMyTeam()
    {
        // False when there is no target or the target has no NetworkCharacterView.
        NetworkCharacterView view = null;

        if (m_Target != null)
        {
            view = m_Target.GetComponent<NetworkCharacterView>();
        }

        if (view != null && GameManager.GetInstance.GetMyTeamID() == view.GetPlayerTeam())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Pending condition that ends a follow in the overview; see EvaluateOverviewTrigger.
    /// </summary>
    OverviewTrigger overviewTrigger = OverviewTrigger.Disabled;
    /// <summary>
    /// Extra wait in seconds after the trigger condition is met; it counts down only in Timer mode.
    /// </summary>
    float overviewTimer = 0.0f;
    int stoppedFrames = 0;

    // Overview
    bool m_Overview;
    /// <summary>
    /// Computed once in Start from the map bounds and the aspect at that time.
    /// </summary>
    Vector3 overviewPosition;

    Plane m_DistancePlane;

    // UI
    PlayerUI m_PlayerUI;

    // Local
    private bool remoteTurnZooming = false;
}
