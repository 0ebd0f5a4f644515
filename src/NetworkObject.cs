using UnityEngine;


/// <summary>
/// Base for objects shared over Photon. The owner (not a clone) holds authority: only it sends
/// state at turn end, instantiates networked prefabs and destroys the object. Clones only receive.
/// </summary>
public class NetworkObject : Photon.MonoBehaviour, IEventObserver
{
    private const int m_positionLerpTimeFactor = 5;
    private bool m_NewData = false;
    private Vector3 m_CorrectPosition;
    private Vector3 m_CorrectVelocity;
    private bool m_bSmoothMovement;
    private Rigidbody rigidBody = null;

    public bool m_DisplayDebug = false;
    private bool initDone = false;

    #region private_methods

    // Sync the velocity to all clients (via rpc)
    [RPC]
    public void SetVelocityRPC(Vector3 velocity)
    {
        rigidbody.velocity = velocity;
    }

    // Sync the gravity to all clients (via rpc)
    [RPC]
    public void SetGravityRPC(bool gravity)
    {
        rigidbody.useGravity = gravity;
    }

    /// <summary>
    /// If I am are original (non-clone) then send all info to other clients through our master.
    /// </summary>
    public void SendStateUpdate()
    { 
        if (rigidbody)
        {
            // Sent to Others only, because the owner already has this state. The argument order
            // must match the StateUpdate parameters.
            photonView.RPC("StateUpdate", PhotonTargets.Others, transform.position, rigidbody.velocity, rigidbody.useGravity);
        }
    }

    /// <summary>
    /// Call this on clients only and catch the data and apply to clone.
    /// </summary>
    [RPC]
    public void StateUpdate(Vector3 position, Vector3 velocity, bool gravity)
    {
        // Runs on receiving clients and overwrites position, velocity and gravity together, so the
        // clone snaps to the owner's state at turn end. A smooth clone keeps its gravity off, as
        // its collider is off.
        transform.position = position;
        rigidbody.velocity = velocity;
        rigidbody.useGravity = gravity && !m_bSmoothMovement;
    }

    #endregion
    #region public_properties

    // Expose the velocity of this object (use this to sync remotely)
    public Vector3 m_Velocity { get { return rigidBody.velocity; } set { photonView.RPC("SetVelocityRPC", PhotonTargets.All, value); } }

    // Expose the use gravity member of this object (use this to sync remotely)
    public bool m_UseGravity { get { return rigidBody.useGravity; } set { photonView.RPC("SetGravityRPC", PhotonTargets.All, value); } }

    /// <summary>
    /// Get a PhotonView component on this GameObject.
    /// </summary>
    public PhotonView punComponent
    {
        get;
        private set;
    }

    /// <summary>
    /// Is this object I am? Or has our Master (or other players) spawned it
    /// </summary>
    protected bool IsClone
    {
        // A missing PhotonView makes the object count as the original (not a clone), so it acts as
        // owner. Both lookups log an error.
        get
        {
            // If the initial lookup failed, then do it again
            if (!punComponent)
            {
                punComponent = GetComponent<PhotonView>();
                KiwiDebug.ErrorMsg("PUN Component is null when checking for Clone!:", gameObject.name);
            }

            // If the component is now found, return the status of of it's isMine member, negated
            if (punComponent)
            {
                return !punComponent.isMine;
            }
            else
            {
                // Still didn't find it - return false but gen an error
                KiwiDebug.ErrorMsg("PUN Component is null and failed to find the compnent even after a lookup!:", gameObject.name);
                return false;
            }

        }
    }

    #endregion

    #region Overridable_Functions

    /// <summary>
    /// Update does nothing until this has run. This registers for turn-end events, and OnDestroy
    /// undoes the registration.
    /// </summary>
    public virtual void Init()
    {
        initDone = true;

        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
        punComponent = GetComponent<PhotonView>();

        // Only in multiplayer, only on clones, and only with smooth movement, the collider and
        // gravity are turned off. This keeps local physics from acting on a copy whose state comes
        // from the owner.
        if (Tools.IsMultiplayerEnabled() && IsClone)
        {
            m_bSmoothMovement = Tools.GetGameOptions().m_SmoothNetworkMovement;

            // Disable collider on clones only
            Collider col = GetComponent<Collider>();
            if (col != null && m_bSmoothMovement)
            {
                col.enabled = false;
            }
            // Stop stuff in-game
            if (m_bSmoothMovement)
            {
                this.gameObject.rigidbody.useGravity = false;
            }
        }
        m_CorrectPosition = transform.position;
        rigidBody = GetComponent<Rigidbody>();
        m_NewData = false;

        if (m_DisplayDebug)
        {
            KiwiDebug.Trace(Verbosity.eAll, "Display DEBUG is ON:", this.gameObject.name);
        }
    }

    public bool OnEvent(EventID id, System.Object payload)
    {
        switch (id)
        {
            case EventID.OnAnyPlayerTurnEnded:
                {
                    OnAnyPlayerTurnEnded();
                    break;
                }
        }
        return false;
    }

    protected virtual void OnAnyPlayerTurnEnded()
    {
        // Only the owner broadcasts. Clones never send state back.
        if (!IsClone)
        {
            SendStateUpdate();
        }
    }

    protected virtual void Update()
    {
         // We may not make it all the way to init - during singleplayer we make it past the first part of init and back to menu - the obj will get removed before init is finished if spawned by a create map or new spell init...
        if (!initDone)
        {
            return;
        }

        // In single player there is no remote state to apply.
        if (!Tools.IsMultiplayerEnabled())
        {
            return;
        }

        if (IsClone)
        {
            // Transmit our last data to the clone if it's new
            if (m_NewData)
            {
                if (m_bSmoothMovement)
                {
                    transform.position = Vector3.Lerp(transform.position, m_CorrectPosition, Time.deltaTime * m_positionLerpTimeFactor);
                }
                else
                {
                    transform.position = m_CorrectPosition;
                    if (rigidBody) // if the clone is a trigger then not rigid body exists and so no need to set velocity
                    {
                        rigidBody.velocity = m_CorrectVelocity;
                    }
                }
                m_NewData = false;
            }
        }
    }

    #endregion

    #region IPunObservable implementation

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // No longer needed after physics.
    }

    #endregion

    #region Destruction

    /// <summary>
    /// Destroy this object ONLY if this is our clone.
    /// </summary>
    public virtual void DestroyObject()
    {
        // Only the owner calls PhotonNetwork.Destroy, which removes the object for every client.
        // On a clone this does nothing.
        if (!IsClone)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
    }

    // Also we do unreg for events...
    public virtual void OnDestroy()
    {
        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
    }

    #endregion

    /// <summary>
    /// Returns null on clones, so callers must handle a null result.
    /// </summary>
    public virtual GameObject InstancePrefab(string prefabName, Vector3 position, Quaternion orientation, Transform invoker, bool setStatusOnThisPrefab)
    {
        GameObject go = null;

        // We only create \ instance the prefab if this is the original object (server) - we do not want clients to create the prefab...
        if (!IsClone)
        {
            if (m_DisplayDebug)
            {
                KiwiDebug.Trace(Verbosity.eAll, "Not clone - instancing:", prefabName);
            }

            // PhotonNetwork.Instantiate creates the object on all clients, in group 0.
            go = PhotonNetwork.Instantiate(prefabName, position, orientation, 0);

            KiwiDebug.Trace(Verbosity.eAll, "Instance orientation=", orientation.eulerAngles.ToString());

            // Note that right away calling this on your myself may not work as your object may not be "awake" to recieve messages yet.
            if (invoker)
            {
                // DontRequireReceiver lets prefabs without SetInvoker or AcquireStatusBarOnClone
                // pass silently.
                go.SendMessage("SetInvoker", invoker, SendMessageOptions.DontRequireReceiver);

                // setStatusOnThisPrefab only has an effect when an invoker is given.
                if (setStatusOnThisPrefab)
                {
                    go.SendMessage("AcquireStatusBarOnClone", invoker, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else
        {
            if (m_DisplayDebug)
            {
                KiwiDebug.Trace(Verbosity.eAll, "Am clone - NOT instancing:", prefabName);
            }
        }

        return go;
    }
}
