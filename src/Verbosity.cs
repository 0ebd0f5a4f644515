/// <summary>
/// Ordered from least to most output; KiwiDebug logs a message when its level is at or below the current one.
/// </summary>
public enum Verbosity
{
    eQuiet,
    eVerbose,
    eAll
}
