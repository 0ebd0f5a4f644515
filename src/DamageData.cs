/*
 * Serializable record of one hit: amount, source name and source team.
 */
using System;

[Serializable]
public struct DamageData {

    public float	m_DamageAmount;
    public string	m_InvokerName;
    public int		m_InvokerTeamID;
};
