/// <summary>
/// Identifiers for events handed to IEventObserver.OnEvent with an untyped payload, covering
/// ability selection, explosions, local, remote and all-player turn flow, character select screens
/// per character, scene loading, countdown and four win-condition outcomes.
/// </summary>
public enum EventID
{
	NetworkCharacterViewOnDestroy,
	OnSelectAbility,
	OnExplosionTriggered,
	OnCrystalSmashed,
	OnAnyPlayerTurnEnded,
	OnRemotePlayerTurnEnding,
	OnRemotePlayerTurnEnded,
	OnLocalPlayerTurnEnding,
	OnLocalPlayerTurnEnded,
	OnAllPlayerTurnsEnded,
	OnLocalPlayerActionTaken,
	OnCharacterSelectionChanged,
	OnCharacterSetInvisibilityTrue,
	OnCharacterSelectScreenActive,
	OnCharacterSelectScreenInactive,
	OnCharacterSelectScreenArcher,
	OnCharacterSelectScreenJester,
	OnCharacterSelectScreenShadow,
	OnCharacterSelectScreenWizard,
	OnCharacterSelectScreenAngel,
	OnGameSceneLoaded,
	OnCountdownStarted,
	OnWinConditionVictory,
	OnWinConditionDefeat,
	OnWinConditionDraw,
	OnWinConditionSurrender,
}
