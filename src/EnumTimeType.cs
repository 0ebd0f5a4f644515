/// <summary>
/// Time units from seconds to days, in ascending order of length.
/// </summary>
public enum EnumTimeType
{
    Seconds,
    Minutes,
    Hours,
    Days
}
