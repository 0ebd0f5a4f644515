/*
 * Launches the invoker along an arc set by aim direction and power, limited by a maximum distance.
 * Aim redraws the preview arc and colours it, and for the local player also shows it and fits the
 * camera; TakeAction vaults and applies the jump velocity. For bots, the perfect-aim step steepens
 * near-flat aims and TestFire checks the predicted arc.
 */
using UnityEngine;

/**
 * The player will undergo jump height as dictated by the arc created by the 
 * aimVector and power given. 
 */
public class Jump : Ability
{
    /// <summary>
    /// Used both as the arc's range when drawing and as the distance from which the launch velocity
    /// is derived.
    /// </summary>
    public int m_MaxJumpDistance = 20;

    /// <summary>
    /// Number of points sampled along the preview arc; passed both when creating and when
    /// recalculating the line.
    /// </summary>
    int m_ArcPoints = 20;
    LineRenderer m_ArcLine;
    public Color m_StartColor;
    public Color m_EndColor;

    #region Overrides
    public override void  Start()
    {
        base.Start();
        m_ArcLine = CreateArcLine(m_ArcPoints, 0.5f);
        m_Type = AbilityType.eJump;
    }

    /// <summary>
    /// This method displays the line of the arc to be executed
    /// during the fire() method. It takes the same parameters as the fire method.
    /// </summary>
    /// <param name="aimVector"></param>
    /// <param name="drawbackPower"></param>
    public override void Aim(Vector3 aimVector, float drawbackPower)
    {
        base.Aim(aimVector, drawbackPower);
        Vector3 arcStageLocation = CalculateArcLine(m_Invoker.collider, m_Invoker.collider.bounds.center, aimVector, drawbackPower, m_MaxJumpDistance, ref m_ArcLine, m_ArcPoints);

        // Grey with a fading end marks a jump still on cooldown; otherwise power below 0.95 shows
        // the start colour and near full power the end colour.
        if (m_CurrentCooldown > 0)
        {
            m_ArcLine.SetColors(Color.gray, new Color(0.5f, 0.5f, 0.5f, 0.0f));
        }
        else if (drawbackPower < 0.95f)
        {
            m_ArcLine.SetColors(m_StartColor, m_StartColor);
        }
        else
        {
            m_ArcLine.SetColors(m_EndColor, m_EndColor);
        }

        TurnInvoker(aimVector, false);

        // Only the local player's aim shows the preview and moves the camera; bots enable the
        // preview by calling DrawTrajectory themselves.
        if (m_Invoker.gameObject == Tools.GetPlayer())
        {
            DrawTrajectory();

            if (Tools.GetGameOptions().m_StaticCamera == false)
            {
                // The zoom point lies along the aim at a distance between the minimum and maximum
                // zoom; e.g. power 0.5 with zoom 5 to 15 gives 10.
                arcStageLocation = m_Invoker.transform.position + aimVector * (m_MinZoom + (m_MaxZoom - m_MinZoom) * drawbackPower);
                m_CameraControl.ZoomFitPoints(m_Invoker.transform.position, arcStageLocation);
            }
        }
    }

    public override void DrawTrajectory()
    {
        m_ArcLine.enabled = true;
    }

    /// <summary>
    /// Prematurely cuts off the arc when the player decides to make a different move
    /// </summary>
    public override void DisableTrajectory()
    {
        base.DisableTrajectory();
        m_ArcLine.enabled = false;

        if (m_Invoker.gameObject == Tools.GetPlayer())
            m_PlayerUI.HideCollision();
    }

    public override bool TakeAction(Vector3 aimVector, float drawbackPower, bool onNetworkOriginator)
    {
        base.TakeAction(aimVector, drawbackPower, onNetworkOriginator);
        if (m_InvokerCharacter != null)
        {

            StartCoroutine(m_InvokerCharacter.Vault(0, Vector3.zero, 0.5f));

            float velocityOfJump = CalculateArcVelocity(m_MaxJumpDistance, drawbackPower);
            // Velocity is set only where the action originated; other instances still run the
            // vault and camera steps.
            if (onNetworkOriginator == true)
            {
                Tools.SetInvokerVelocity(m_Invoker, aimVector * velocityOfJump);
            }

            m_CameraControl.SetTarget(m_InvokerCharacter.gameObject, m_OverviewTrigger, m_OverviewDelay, false);
        }

        return true;
    }

    public override float GetMaxArcDistance()
    {
        return m_MaxJumpDistance;
    }

    public override void CalculatePerfectAimAndPower(Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower)
    {
        CalculatePerfectArcLine(targetPos, arcPredictionSecs, ref outAimVector, ref outDrawbackPower);

        // Freshen up the angle a little to make it less deprecating
        if (outAimVector.x < 0.0f)
        {
            // An aim within 30 degrees of horizontal is replaced by (±√3, 1), a 30-degree launch,
            // so jumps are not too flat.
            if (Vector3.Angle(outAimVector, Vector3.left) < 30.0f)
            {
                outAimVector.x = Mathf.Sqrt(3.0f) * -1.0f;
                outAimVector.y = 1.0f;
            }
        }
        else
        {
            if (Vector3.Angle(outAimVector, Vector3.right) < 30.0f)
            {
                outAimVector.x = Mathf.Sqrt(3.0f);
                outAimVector.y = 1.0f;
            }
        }
    }

    public override bool TestFire(GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower)
    {
        return TestFireArcLine(target, arcPredictionSecs, aimVector, drawbackPower);
    }
    #endregion
    public override void OnSelectAbility()
    {
        base.OnSelectAbility();
        if (m_InvokerAnimator != null)
        {
            m_InvokerAnimator.SetBool("isJumping", true);
        }

    }
    public override void OnDeselectAbility()
    {
        base.OnDeselectAbility();
        if (m_InvokerAnimator != null)
        {
            m_InvokerAnimator.SetBool("isJumping", false);
        }
    }
}
