/*
 * Plays the game's music and sound effects in response to EventManager events. Init loads every
 * clip from Resources into a list indexed by the private sound enum, adds an AudioSource to the
 * scene object named "Options" and registers for the events it handles. OnEvent maps each event to
 * a clip and hands it to PlayMusic or PlaySFX. Music, event effects and clips given to PlaySound
 * each play on their own AudioSource, found or added on "Options" on first use, so one kind never
 * cuts off another. Volumes are read from the game options on every play.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : Singleton<AudioManager>, IEventObserver
{
    /// <summary>
    /// Each value is an index into m_PlayerClips, so the order here must match the order of the Add
    /// calls in LoadAudio; eNumSounds equals the number of clips loaded, 15.
    /// </summary>
    private enum ePlayerSounds : int
    {
        eBGMCharacterSelect = 0,
        eBGMInGameMusic,
        eSFXCharacterSelect,
        eSFXCharacterSelectArcher,
        eSFXCharacterSelectJester,
        eSFXCharacterSelectShadow,
        eSFXCharacterSelectWizard,
        eSFXCharacterSelectAngel,
        eSFXExplosion,
        eSFXSelectAbility,
        eSFXVictory,
        eSFXDefeat,
        eSFXDraw,
        eSFX321GO,
        eSFXCrystalSmash,
        eNumSounds
    }

    /// <summary>
    /// Looping music source; PlayMusic looks it up on "Options" the first time music plays.
    /// </summary>
    AudioSource m_BGMSource;
    /// <summary>
    /// Source shared by all event-driven effects; either registered from outside or added to
    /// "Options" by PlaySFX.
    /// </summary>
    AudioSource m_PlayerSource;
    /// <summary>
    /// Separate source for PlaySound, so arbitrary clips and event effects do not interrupt each
    /// other.
    /// </summary>
    AudioSource m_ManualPlayerSource;
    List<AudioClip> m_PlayerClips;

    #region Constructor and Destructor
    // Ctor
    public AudioManager()
    {
    }
    #endregion

    #region Event Service Methods
    public void Init()
    {
        m_PlayerClips = new List<AudioClip>();

        // Set up audio source.
        GameObject options = GameObject.Find("Options");
        // PlayMusic later fetches this component with GetComponent, so Init must run before any
        // music event. The scene must contain an object named "Options", or this line throws.
        options.AddComponent<AudioSource>();
        
        // Clips are loaded before any event registration, so events delivered after Init find the
        // list already filled.
        LoadAudio();

        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSelectScreenActive);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSelectScreenInactive);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnGameSceneLoaded);        
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSelectScreenArcher);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSelectScreenJester);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSelectScreenShadow);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSelectScreenWizard);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCharacterSelectScreenAngel);        
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnExplosionTriggered);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnSelectAbility);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnWinConditionVictory);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnWinConditionDefeat);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnWinConditionDraw);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCountdownStarted);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnCrystalSmashed);    

        Reset();
        // Any source passed to RegisterPlayerAudioSource before Init is dropped here; PlaySFX adds
        // a new one unless a source is registered after Init.
        m_PlayerSource = null;
    }

    /// <summary>
    /// Each handled event plays one clip, except the character-select screen, which starts its
    /// music and an effect together on separate sources. Unlisted IDs do nothing, and the result is
    /// false for every event.
    /// </summary>
    public bool OnEvent(EventID id, object payload)
    {
        switch (id)
        {
            case EventID.OnCharacterSelectScreenActive:
                PlayMusic(ePlayerSounds.eBGMCharacterSelect);
                PlaySFX(ePlayerSounds.eSFXCharacterSelect);
                break;
            case EventID.OnCharacterSelectScreenInactive:
                StopMusic();            
                break;
            case EventID.OnGameSceneLoaded:
                PlayMusic(ePlayerSounds.eBGMInGameMusic);
                break;            
            case EventID.OnCharacterSelectScreenArcher:
                PlaySFX(ePlayerSounds.eSFXCharacterSelectArcher);
                break;
            case EventID.OnCharacterSelectScreenJester:
                PlaySFX(ePlayerSounds.eSFXCharacterSelectJester);
                break;
            case EventID.OnCharacterSelectScreenShadow:
                PlaySFX(ePlayerSounds.eSFXCharacterSelectShadow);
                break;
            case EventID.OnCharacterSelectScreenWizard:
                PlaySFX(ePlayerSounds.eSFXCharacterSelectWizard);
                break;
            case EventID.OnCharacterSelectScreenAngel:
                PlaySFX(ePlayerSounds.eSFXCharacterSelectAngel);
                break;
            case EventID.OnExplosionTriggered:
                PlaySFX(ePlayerSounds.eSFXExplosion);
                break;
            case EventID.OnSelectAbility:
                PlaySFX(ePlayerSounds.eSFXSelectAbility);
                break;
            case EventID.OnWinConditionVictory:
                PlaySFX(ePlayerSounds.eSFXVictory);
                break;
            case EventID.OnWinConditionDefeat:
                PlaySFX(ePlayerSounds.eSFXDefeat);
                break;
            case EventID.OnWinConditionDraw:
                PlaySFX(ePlayerSounds.eSFXDraw);                
                break;
            case EventID.OnCountdownStarted:
                PlaySFX(ePlayerSounds.eSFX321GO);
                break;
            case EventID.OnCrystalSmashed:
                PlaySFX(ePlayerSounds.eSFXCrystalSmash);
                break;
        }
        return false;
    }
    #endregion

    #region public functions
    /// <summary>
    /// Later PlaySFX calls play on this source instead of one created on "Options".
    /// </summary>
    public void RegisterPlayerAudioSource(AudioSource player)
    {
        m_PlayerSource = player;
    }

    /// <summary>
    /// Each call replaces the current track and restarts it, looping. Volume is taken from the
    /// options at this moment, so a later change to the BGM setting applies only from the next
    /// call.
    /// </summary>
    void PlayMusic(ePlayerSounds sound)
    {
        if (m_BGMSource == null)
        {
            GameObject options = GameObject.Find("Options");
            m_BGMSource = options.GetComponent<AudioSource>();
        }
        m_BGMSource.clip = m_PlayerClips[(int)sound];
        m_BGMSource.volume = Tools.GetGameOptions().m_BGMVolume;
        m_BGMSource.playOnAwake = false;
        m_BGMSource.loop = true;
        m_BGMSource.Play();
    }

    /// <summary>
    /// All event effects share one source, so a new effect replaces the clip and restarts playback,
    /// cutting off any effect still playing.
    /// </summary>
    void PlaySFX(ePlayerSounds sound)
    {
        // Check if there is an AudioSource to play SFX on.
        if (m_PlayerSource == null)
        {
            GameObject options = GameObject.Find("Options");
            // AddComponent by type name returns a Component; the cast and the check below skip
            // playback if it is not an AudioSource.
            m_PlayerSource = options.AddComponent("AudioSource") as AudioSource;
        }
        if (m_PlayerSource != null)
        {
            m_PlayerSource.clip = m_PlayerClips[(int)sound];
            m_PlayerSource.volume = Tools.GetGameOptions().m_SFXVolume;
            m_PlayerSource.Play();
        }
    }

    public void PlaySound(AudioClip clip)
    {
        // A null clip returns at once, before any source is created.
        if (clip == null)
            return;

        if (m_ManualPlayerSource == null)
        {
            GameObject options = GameObject.Find("Options");
            m_ManualPlayerSource = options.AddComponent("AudioSource") as AudioSource;
        }
        if (m_ManualPlayerSource != null)
        {
            m_ManualPlayerSource.clip = clip;
            m_ManualPlayerSource.volume = Tools.GetGameOptions().m_SFXVolume;
            m_ManualPlayerSource.Play();
        }
    }

    /// <summary>
    /// Does nothing if no music has started yet, since the source is only looked up by PlayMusic.
    /// </summary>
    void StopMusic()
    {
        if (m_BGMSource != null)
        {
            m_BGMSource.Stop();
        }
    }
    #endregion

    #region Utility Methods
    // Reset.
    // Usually used when transitioning to a new level.
    public void Reset()
    {
    }

    /// <summary>
    /// Each path's position in this sequence is its enum value: the ninth Add, index 8, is
    /// eSFXExplosion. Inserting or reordering a line without changing ePlayerSounds to match makes
    /// events play the wrong clip.
    /// </summary>
    protected void LoadAudio()
    {
        m_PlayerClips.Add(Resources.Load("Audio/Music/CharacterSelect", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/Music/InGameMusic", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/CharacterSelect", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Archer", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Jester", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Shadow", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Wizard", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Angel", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Explosion", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/SelectButton", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Victory", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Defeat", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/Draw", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/321GO", typeof(AudioClip)) as AudioClip);
        m_PlayerClips.Add(Resources.Load("Audio/SFX/CrystalSmash", typeof(AudioClip)) as AudioClip);
    }
    #endregion

    #region Destructor
    /// <summary>
    /// Removes this manager from every event list, so the EventManager no longer calls it.
    /// </summary>
    public void OnDestroy()
    {
        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
    }
    #endregion
}
