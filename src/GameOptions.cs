/*
 * Holds game-wide settings as public fields that other components read, and also tracks a
 * multiplayer-started flag and a frame-rate estimate. Awake keeps the object alive across scene
 * loads, so the values persist between levels. Start applies night mode if it is set and starts
 * the first frame-rate sample. Update counts frames and recomputes the rate about every two
 * seconds of real time. SetMultiplayerStarted stores the flag and, when it is set to true, looks
 * up the current room and spawn point and logs a round-start event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameOptions : MonoBehaviour
{
    // Begin public options
    public string m_SelectedCharacter = "Prefabs/NC_Archer";
    public bool m_EnableNightMode;
    public bool m_RememberOptions = true;
    public bool m_StaticCamera = true;
    public bool m_TouchAnywhere = true;
    public bool m_RightClickDestroysTerrain;
    public bool m_ForwardAiming = true;
    public bool m_AbilityMenuEnabled = true;
    public float m_DamageMultiplier = 1.0f;
    public float m_BGMVolume = 0.6f;
    public float m_SFXVolume = 1.0f;
    public bool m_EnableToySwap;
    public bool m_PlayedBefore = false;
    public bool m_EnableDevCheats = false;  // developer cheats
    public bool m_SinglePlayerMode = false;
    public bool m_ReallyLongBotWaitTime = false;
    public bool m_EnableFingerCursor = true;
    public bool m_EnableAchievements = true;
    
    public int m_BotIntelligence = 10; // range 1 to 10
    public int m_MaxBotIntelligence = 10;
    public int m_SkipMoveBotIntelligence = 1;
    public int m_JumpOnlyBotIntelligence = 2;
    public int m_UltimateUsageBotIntelligence = 4;
    public int m_CrystalTargetBotIntelligence = 6;
    public float m_AimInaccuracyBotIntelligence = 0.1f;

    public bool m_EnableMultiplayer = true;
    /// <summary>
    /// Only written by SetMultiplayerStarted and only read through HasMultiplayerStarted.
    /// </summary>
    private bool m_HasMultiplayerStarted = false;
    public bool m_ShowOtherPlayersOnCountdown = false;
    public bool m_DisplayMultiplayerStatus = false;
    public bool m_SmoothNetworkMovement = false;
	public bool m_DisplayMultiplayerLog = false;
	public bool m_JoinSpecificRoom = false;
	public bool m_JoinSpecificRoomPrivate = false;
    public bool m_LoadMultiplayerLevelPrefab = false;
	public bool m_FriendlyFire = false;
	public bool m_DisplayNetworkLagUI = false;
	public bool m_VibrateOnTurn = false;
	public string m_JoinSpecificRoomName = string.Empty;
    public string m_MultiplayerLevelPrefab = "DM21";
    public string m_PlayerName = "Guest";
	public List<CharacterType> m_SelectedSquadMembers;
    public bool m_TeamMode = true;
    public int m_MaxPlayers = 2;
    public float m_TimeBeforeAIBotsJoin = 15.0f;
    public bool m_DisableFirstWinPopup = false;
    public bool m_NewHighScore = false;
    public GameMode m_GameMode = GameMode.ModeSelectableSquad;

	/// <summary>
	/// enable or diable turn based round
	/// for eatch player
	/// </summary>
	public bool m_EnableTurnBasedGameplay = true;
	/// <summary>
	/// enable or diable selectable turn squad mode
	/// </summary>
	public bool m_EnableTurnBasedSelectableSquadMode = true;
	/// <summary>
	/// enable or disable multi turn squad mode
	/// </summary>
	public bool m_EnableTurnBasedSquadMode;
    public FirstWinState m_FirstWinState = FirstWinState.NotPlayed;
    // End public options


    // Constants
    private string m_BuildNumber = "1.0.0.3884";
    /// <summary>
    /// Evaluated when the component instance is created, so it holds the current day at midnight,
    /// formatted with the culture's short date and short time pattern.
    /// </summary>
    public string m_BuildDate = DateTime.Today.ToString("g");
    public string m_OptionsFileCreationDate = String.Empty;
    public string m_OptionsFileSaveDate = String.Empty;
    // End constants


    // FPS Variables
    float m_FPSUpdateTime = 2.0f;
    int m_Frames = 0;
    float m_LastInterval;
    /// <summary>
    /// Stays 0 until the first full window has passed, and between recalculations it keeps the
    /// previous result.
    /// </summary>
    public float m_FPS;
    // End FPS Variables

	// public functions
	
	void Awake()
	{
		// Marks the whole GameObject to survive scene changes, which is what keeps these options
		// available to every later scene.
		DontDestroyOnLoad(transform.gameObject);
	}
	
	void Start()
	{
        if (m_EnableNightMode == true)
        {
            // Both objects must exist under these exact names, because GameObject.Find returns
            // null otherwise and the SetActive call would then throw.
            GameObject.Find("Directional light").SetActive(false);
            GameObject.Find("Sky").SetActive(false);
            // Clears the baked lightmaps as well, so the scene keeps no baked light once the sun
            // and sky are turned off.
            LightmapSettings.lightmaps = null;
        }
		// Uses realtimeSinceStartup, which ignores Time.timeScale, so pausing or slowing the game
		// does not skew the measured rate.
		m_LastInterval = Time.realtimeSinceStartup;
		m_Frames = 0;		
	}
	
	void Update()
	{	
		// FPS Calculations
		m_Frames++;
		float timeNow = Time.realtimeSinceStartup;
		// Example: 125 frames counted, then timeNow reaches 2.5 s past the last interval, giving
		// m_FPS = 125 / 2.5 = 50. The divisor is always above two seconds here, so it is never
		// zero.
		if( timeNow > m_LastInterval + m_FPSUpdateTime )
		{
			m_FPS = m_Frames/(timeNow - m_LastInterval);
			m_Frames = 0;
			m_LastInterval = timeNow;
		}			
		// End FPS Calculations
	}

    public bool HasMultiplayerStarted()
    {
        return m_HasMultiplayerStarted;
    }

    public void SetMultiplayerStarted(bool started)
    {
        m_HasMultiplayerStarted = started;
        if (started)
        {
            // Needs PhotonNetwork.room to be set, which means a room must already be joined before
            // this is called with true.
            string roomName = PhotonNetwork.room.name;
            // Needs a scene object named MultiplayerManager that carries a MultiplayerCloud
            // component.
            Vector3 loc = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>().SpawnLocation;
            KiwiDebug.Trace(Verbosity.eQuiet, "****RoomName:", roomName);
            // Sends the room name, the event name startRound and the spawn point written as text.
            Analytics.GetInstance.LogMinigameEvent(roomName, null, "startRound", null, loc.ToString());
        }
    }

	public float GetFPS()
	{
		return m_FPS;
	}

	public enum FirstWinState
	{
		NotPlayed = 0,
		Won = 1,
		Finished = 2
	}

	public enum GameMode
	{
		ModeAction,
		ModeTurnBased,
		ModeSquadBased,
		ModeSelectableSquad,
		HordeMode
	}

	public string GetBuildNumber()
    {
        return m_BuildNumber;
    }
}
