/// <summary>
/// Names of activities such as selling, harvesting, upgrading, contracts, exploring and
/// constructing.
/// </summary>
public enum ActivityName
{
    AUTO,
    SELL,
    MOVE,
    CLICK,
    HAPPYHARVEST,
    HARVEST,
    LIMITEDHARVEST,
    UPGRADE,
    UPGRADE2,
    FREE,
    ZCONTRACT,
    POSTCONTRACT,
    START,
    EXPLORE,
    BREAK,
    TEND,
    TRANSFORM,
    CONSTRUCT
}
