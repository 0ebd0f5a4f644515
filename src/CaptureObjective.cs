/*
 * Turns this trigger volume into a capture point. Characters that enter or leave are tracked by
 * instance ID together with their team, and each frame Update checks whether everyone inside is on
 * one team. A team alone inside builds up holding time; once that exceeds m_TimeToCapture, the
 * team becomes the owner and the child mesh is recoloured. While there is an owner, it is credited
 * with points each frame through the GameManager. Destroyed characters are removed through an
 * EventManager event.
 */
using System;
using System.Collections;

using UnityEngine;

public class CaptureObjective : MonoBehaviour, IEventObserver
{
    public float m_TimeToCapture = 5.0f;
    public float m_PointsPerSecond = 1.0f;

    /// <summary>
    /// Maps instance ID to team ID for every character currently inside.
    /// </summary>
    Hashtable m_Triggerset;
    float m_HoldingTeamDuration;

    /// <summary>
    /// Team currently building up time; -1 until some team has held alone.
    /// </summary>
    int m_HoldingTeamID = -1;

    /// <summary>
    /// Team that has captured; -1 until the first capture.
    /// </summary>
    int m_OwnerTeamID = -1;


    public string m_ChildToRecolor = "Platform_01";

    Material[] m_TeamColorMaterial;
    MeshRenderer m_ChildMeshRenderer;

    public void Start()
    {
        m_Triggerset = new Hashtable();

        Transform child = gameObject.transform.FindChild(m_ChildToRecolor);

        if (child)
        {
            GameObject actual = child.gameObject;

            if (actual)
            {
                m_ChildMeshRenderer = actual.GetComponent<MeshRenderer>();
            }
        }        
 
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.NetworkCharacterViewOnDestroy);
    }

    public void OnTriggerEnter(Collider other)
    {
        NetworkCharacterView view = other.GetComponent<NetworkCharacterView>();

        if (view)
        {
            // Keyed by instance ID, so entering again overwrites the entry rather than adding a
            // second one.
            m_Triggerset[view.GetInstanceID()] = view.GetPlayerTeam();
        }
    }

    public void OnTriggerExit(Collider other)
    {
        NetworkCharacterView view = other.GetComponent<NetworkCharacterView>();

        if (view)
        {
            m_Triggerset.Remove(view.GetInstanceID());
        }
    }

    public bool OnEvent(EventID id, System.Object payload)
    {
        switch (id)
        {
             case EventID.NetworkCharacterViewOnDestroy:
             {
                 // The payload must be a boxed int instance ID matching the keys set on entry.
                 m_Triggerset.Remove((int)payload);
                 break;
             }
        }

        return false;
    }

    public void Update()
    {
        // Team colours are read once the game is active, so the two copies of the child's material
        // are made on the first active frame and never again.
        if(GameManager.GetInstance.GetGameState() == GameManager.GameState.Active &&
            m_ChildMeshRenderer && m_TeamColorMaterial == null)
        {
            m_TeamColorMaterial = new Material[2];
            m_TeamColorMaterial[0] = new Material(m_ChildMeshRenderer.material);
            m_TeamColorMaterial[1] = new Material(m_ChildMeshRenderer.material);

            m_TeamColorMaterial[0].color = GameManager.GetInstance.GetTeamColor(0);
            m_TeamColorMaterial[1].color = GameManager.GetInstance.GetTeamColor(1);
            SetMeshRendererMaterial();
        }

        bool anyInside = false;
        bool only_one_team = true;
        int team_holding = -1;

        // Stops as soon as a second team shows up. An empty set leaves anyInside false, so nothing
        // accrues.
        foreach (int key in m_Triggerset.Keys)
        {
            if (!anyInside)
            {
                anyInside = true;
                team_holding = (int)m_Triggerset[key];
            }
            else
            {
                if ((int)m_Triggerset[key] != team_holding)
                {
                    only_one_team = false;
                    break;
                }
            }
        }

        if (anyInside && only_one_team)
        {
            HandleTeamHoldingObjecting(team_holding, Time.deltaTime);
        }

        if (m_OwnerTeamID != -1)
        {
            // At 1 point per second and 50 fps, each frame credits 0.02, whether or not anyone is
            // inside.
            GameManager.GetInstance.ReportControlHeld(m_OwnerTeamID, m_PointsPerSecond * Time.deltaTime);
        }
    }

    /// <summary>
    /// Does nothing while the owner is the holder. Empty or contested frames add nothing but do not
    /// reset the count; only a different team holding alone restarts it from zero. If team 1 holds
    /// for 3 s, leaves and comes back, it resumes at 3 s and captures just over 2 s later.
    /// </summary>
    public void HandleTeamHoldingObjecting(int newHoldingTeamID, float duration)
    {
        if (newHoldingTeamID != m_OwnerTeamID)
        {
            // foundnewteam
            if (newHoldingTeamID != m_HoldingTeamID)
            {
                m_HoldingTeamID = newHoldingTeamID;
                m_HoldingTeamDuration = 0.0f;
            }

            m_HoldingTeamDuration += duration;

            if (m_HoldingTeamDuration > m_TimeToCapture)
            {
                m_OwnerTeamID = newHoldingTeamID;
                SetMeshRendererMaterial();
            }
        }
    }

    void SetMeshRendererMaterial()
    {
        // Only teams 0 and 1 have materials, and the material array is null until Update has built
        // it, which then sets the owner's material.
        if (m_ChildMeshRenderer && m_TeamColorMaterial != null && m_OwnerTeamID != -1 && m_OwnerTeamID <= 1)
        {
            m_ChildMeshRenderer.material = m_TeamColorMaterial[m_OwnerTeamID];
        }
    }

    private void OnDestroy()
    {
        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
