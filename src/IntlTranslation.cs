/*
 * A database model type whose translation lookup returns the given English string unchanged.
 */
using UnityEngine;
using SimpleSQL;
using Newtonsoft.Json;
using KiwiCommonDatabase;


public class IntlTranslation : KiwiCommonDatabase.BaseDbModel
{
    public IntlTranslation()
    {
    }

    public static string getTranslation(string enString)
    {
        return enString;
    }

}
