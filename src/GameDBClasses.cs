/*
 * Reports a fixed list of fourteen model class names to the common database layer by overriding
 * GetDaoClasses.
 */
using System.Collections.Generic;
using KiwiCommonDatabase;

public class GameDBClasses : CommonDBClasses
{
    public GameDBClasses() : base()
    {

    }
    // Names of all the DAO classes of the game.
    private List<string> dbClasses = new List<string>{
	 "MarketVersion", "Asset", "AssetCategory", "AssetCost", "AssetProperty", "AssetState", "AssetStateCost", "AssetStateProperty", "AssetStateReward", "AssetStateRewardCollectable", "Activity", "GameReminderNotification", "GameParam", "DbResource"
	};
    public override List<string> GetDaoClasses()
    {
        // Returns the field itself rather than a copy, so a caller that changes the list changes
        // what later calls return.
        return dbClasses;

    }

}
