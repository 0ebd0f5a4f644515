/*
 * Keeps a player's team as a byte in the Photon custom property "team" and reads it back as
 * PunTeams.Team.
 */
using ExitGames.Client.Photon;
using UnityEngine;


internal static class TeamExtensions
{

    public static PunTeams.Team GetTeam(this PhotonPlayer player)
    {
        object teamId;
        if (player.customProperties.TryGetValue("team", out teamId))
        {
            // Unboxing throws unless the stored value is a byte, as SetTeam writes it.
            return (PunTeams.Team)((byte)teamId);
        }

        return PunTeams.Team.none;
    }

    public static void SetTeam(this PhotonPlayer player, PunTeams.Team team)
    {
        if (!PhotonNetwork.connectedAndReady)
        {
            // Only logs; the property update below still runs.
            Debug.LogWarning("JoinTeam was called in state: " + PhotonNetwork.connectionStateDetailed + ". Not connectedAndReady.");
        }

        PunTeams.Team currentTeam = PhotonNetwork.player.GetTeam();
        // Skips the network update when the team is unchanged.
        if (currentTeam != team)
        {
            PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "team", (byte)team } });
        }

    }
}
