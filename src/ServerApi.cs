/*
 * Holds a static lookup from server action to relative request path. It is filled once by a
 * collection initializer when the type is first used. The empty constructor takes no part in this,
 * because the table belongs to the type rather than to instances.
 */
using System.Collections.Generic;

public class ServerApi
{
	public ServerApi ()
	{
	}

	/// <summary>
	/// Each path ends in a question mark, which starts a URL query. SELL and DELETE map to the same
	/// delete path. A repeated key here would make Add throw during type initialization.
	/// </summary>
	public static Dictionary<EServerAction, string> Urls = new Dictionary<EServerAction, string> () {
		{EServerAction.ADD,"/assets/add?"},
		{EServerAction.DELETE,"/assets/delete?"},
		{EServerAction.PURCHASE,"/assets/purchase?"},
		{EServerAction.UPDATE,"/assets/update?"},
		{EServerAction.SELL,"/assets/delete?"},
		{EServerAction.QUEST_TASK_UPDATE,"/questtasks/progress?"},
		{EServerAction.QUEST_TASK_SKIP,"/questtasks/skip?"},
		{EServerAction.QUEST_UPDATE,"/quests/progress_complete?"},
		{EServerAction.QUEST_UPDATE_STATE,"/quests/update_state?"},
		{EServerAction.QUEST_SKIP,"/quests/skip?"},
		{EServerAction.HELPER_PURCHASE,"/animalhelpers/purchase?"},
		{EServerAction.ACTIVITY_UPDATE,"/assets/update_activity?"},
		{EServerAction.EXPANSION,"/assets/user_expansion?"},
		{EServerAction.COLLECTABLE_UPDATE,"/collectables/update?"},
		{EServerAction.LEVEL_UPDATE,"/levels/update_level_string?"},
		{EServerAction.SPEED_UP,"/assets/speed_up?"},
		{EServerAction.DAILY_BONUS_UPDATE,"/dailybonuses/update?"},
		{EServerAction.PURCHASE_PLAN,"/plans/purchase?"},
		{EServerAction.PURCHASE_PLAN_FAILURE,"/plans/failure?"},
		{EServerAction.ACTIVITY_CANCEL,"/assets/cancel_activity?"},
		{EServerAction.AUTO_GENERATED_ACTOR_CLEAR,"/assets/debris_clear?"}
	};
}
