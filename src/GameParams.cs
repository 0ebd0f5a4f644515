/*
 * Reads game tuning values stored as text rows keyed by id. Enum-based lookups derive the id from
 * the enum name. The prefixed lookup tries prefix_key first, then the plain key, then a supplied
 * default. Static helpers parse these strings into bonus counts and speed-up costs.
 */
using SimpleSQL;
using System;
using KiwiCommonDatabase;
using Kiwi;
using UnityEngine;

/// <summary>
/// A row of the parameter table: id is the primary key, and value is text that callers convert.
/// </summary>
public class GameParam : BaseDbModel
{
    public GameParam(){}

    public GameParam(string id, string value)
    {
        this.id = id;
        this.value = value;
    }

    [PrimaryKey]
    public string id { get; set; }
    
    public string value { get; set; }

    public static GameParam GetGameParam(string parameterName)
    {
        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryObjectById<GameParam>(parameterName);
    }

    public static GameParam GetGameParam(GameParamEnum param)
    {
        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryObjectById<GameParam>(param.ToString().ToLower());
    }

    /// <summary>
    /// Returns 0 when no row exists; a stored value that is not an integer makes Convert.ToInt32
    /// throw.
    /// </summary>
    public static int GetDailyBonusCount()
    {
        int bonusCount = 0;

        GameParam param = GetGameParam(Config.DAILY_BONUS_COUNT);
        if(param != null)
            bonusCount = System.Convert.ToInt32(param.value);

        return bonusCount;

    }

    /// <summary>
    /// Resolves the prefixed key, then the plain key, then Config.DEFAULT_SPEEDUP_COST; the 0
    /// fallback applies only if that chain yields null.
    /// </summary>
    public static double GetSpeedUpPerHourCost(string prefix)
    {
        double speedUpCost = 0;
        string value = GameParamEnum.SPEED_UP_PER_HOUR_COST.GetValue(prefix, Config.DEFAULT_SPEEDUP_COST);
        if(value != null)
            speedUpCost = System.Convert.ToDouble(value);

        return speedUpCost;
    }

    public static double GetSpeedUpPerMinCost(string prefix)
    {
        double speedUpCost = 0;
        string value = GameParamEnum.SPEED_UP_PER_MIN_COST.GetValue(prefix, Config.DEFAULT_SPEEDUP_COST);
        if(value != null)
            speedUpCost = System.Convert.ToDouble(value);

        return speedUpCost;
    }

    /// <summary>
    /// Uses the same lookup chain as the costs above, parsed as an int; the initial 1 survives only
    /// when the chain, default included, yields null.
    /// </summary>
    public static int GetSpeedUpMinimumCost(string prefix)
    {
        int speedUpMin = 1;
        string value = GameParamEnum.SPEED_UP_MINIMUM_COST.GetValue(prefix, Config.DEFAULT_SPEEDUP_COST);
        if(value != null)
            speedUpMin = System.Convert.ToInt32(value);

        return speedUpMin;
    }
}

public static class GameParamEnumExtensions
{
    public static string Name(this GameParamEnum gameParamEnum)
    {
        return gameParamEnum.ToString();
    }

    public static string GetKey(this GameParamEnum gameParamEnum)
    {
        return Kiwi.Utility.StringToLower(gameParamEnum.Name());
    }

    public static string GetValue(this GameParamEnum gameParamEnum)
    {
        GameParam param = GameParam.GetGameParam(gameParamEnum.GetKey());
        return (param != null) ? param.value : null;
    }

    public static string GetValue(this GameParamEnum gameParamEnum, string defaultValue)
    {
        GameParam param = GameParam.GetGameParam(gameParamEnum.GetKey());
        return (param != null) ? param.value : defaultValue;
    }

    public static string GetValue(this GameParamEnum gameParamEnum, string prefix, string defaultValue)
    {
        // The prefix-specific id is the prefix passed through Utility.StringToLower, an
        // underscore, then the enum key.
        GameParam param = GameParam.GetGameParam(Utility.StringToLower(prefix) + '_' + gameParamEnum.GetKey());

        // A missing prefixed row falls back to the unprefixed row, then to the default; a found
        // prefixed row wins even if its value is null.
        if(param == null)
        {
            param = GameParam.GetGameParam(gameParamEnum.GetKey());
            return (param != null) ? param.value : defaultValue;

        } else
        {
            return param.value;
        }        
    }

    /// <summary>
    /// Ignores any prefix; returns the default only when the row is missing, and throws on
    /// non-integer text.
    /// </summary>
    public static int GetIntValue(this GameParamEnum gameParamEnum, int defaultValue)
    {
        string currentValue = GetValue(gameParamEnum);

        if(currentValue != null)
        {
            return System.Convert.ToInt32(currentValue);
        }

        return defaultValue;
    }
}
