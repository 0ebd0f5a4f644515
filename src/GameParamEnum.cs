/// <summary>
/// Members are numbered from PRE_PROGRAM_SALE_DURATION = 0 in declaration order. Inserting or
/// reordering renumbers every later parameter. Appending before LE_START_INDEX shifts only that
/// member.
/// </summary>
public enum GameParamEnum
{
    PRE_PROGRAM_SALE_DURATION,
    PRE_PROGRAM_TRIGGER_PARAM,
    PRE_PROGRAM_DURATION_TIME_UNIT,
    PRE_PROGRAM_FEATURE_AND_SALE_DURATION_TIME_UNIT,

    /// <summary>
    /// GMT TIME
    /// </summary>
    SALE_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    SALE_END_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    MEMORY_MINI_GAME_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    MEMORY_MINI_GAME_END_TIME,
    /// <summary>
    /// Not Used Anymore.
    /// </summary>
    MEMORY_MINI_GAME_PLAYING_COST,
    /// <summary>
    /// Not Used Anymore.
    /// </summary>
    MEMORY_MINI_GAME_PLAYABLE_GRIDS,
    /// <summary>
    /// Not Used Anymore.
    /// </summary>
    MEMORY_MINI_GAME_STARTING_GRID,

    /// <summary>
    /// GMT TIME
    /// </summary>
    THREE_DOOR_GAME_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    THREE_DOOR_GAME_END_TIME,

    /// <summary>
    /// Not being used
    /// </summary>
    THREE_DOOR_GAME_MIN_LEVEL,

    /// <summary>
    /// GMT TIME
    /// </summary>
    HOLIDAY_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    HOLIDAY_END_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    RESOURCE_SALE_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    RESOURCE_SALE_END_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    PROGRESSIVE_SALE_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    PROGRESSIVE_SALE_END_TIME,

    /// <summary>
    /// These two progressive timers follow the start and end pairs above them and have no time-zone
    /// note.
    /// </summary>
    SALE_PROGRESSIVE_TIMER,
    HOLIDAY_PROGRESSIVE_TIMER,

    /// <summary>
    /// Not Being Used.
    /// </summary>
    MARKET_ITEM_VISIBLITY_LEVEL,

    /// <summary>
    /// For Limited Edition Rewards
    /// </summary>
    PROMO_INITIAL_LEVEL,

    /// <summary>
    /// For Limited Edition Rewards
    /// </summary>
    PROMO_INCREMENTAL_TIME,

    /// <summary>
    /// For Limited Edition Rewards between Delta Times
    /// </summary>
    GLOBAL_LE_QUESTS_DELTA_END_TIME,

    /// <summary>
    /// These three speed-up cost parameters sit together. Per-hour, per-minute and minimum costs
    /// are separate values.
    /// </summary>
    SPEED_UP_PER_HOUR_COST,
    SPEED_UP_PER_MIN_COST,
    SPEED_UP_MINIMUM_COST,

    /// <summary>
    /// Global parameter for setting the Social Invite Expiry Time
    /// </summary>
    SOCIAL_REQUEST_EXPIRY_TIME,

    /// <summary>
    /// Global Timeout after which the next social invite can be sent.
    /// </summary>
    SOCIAL_INVITE_TIMEOUT,

    /// <summary>
    /// Global Timeout after which the next FB social invite can be sent.
    /// </summary>
    SOCIAL_INVITE_TIMEOUT_FOR_FB,

    /// <summary>
    /// GMT TIME
    /// </summary>
    TAPJOY_SALE_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    TAPJOY_SALE_END_TIME,

    /// <summary>
    /// Tapjoy Sale Resource Amount
    /// </summary>
    TAPJOY_SALE_RESOURCE,

    /// <summary>
    /// Tapjoy Sale Discount Amount
    /// </summary>
    TAPJOY_SALE_PERCENTAGE,

    /// <summary>
    /// For CashReward. Completed Inventory constraints need to add new inventory slots
    /// </summary>
    INVENTORY_COLLECTABLE_ID,

    /// <summary>
    /// Count of Free inventory Slots at the beginning.
    /// </summary>
    INITIAL_FREE_INVENTORY_SLOT,

    /// <summary>
    /// Count of initial Free Invites Provided.
    /// </summary>
    INITIAL_FREE_INVITE_SLOT,

    /// <summary>
    /// Global parameter for bundling of Event Popups. Can not be used for Project.
    /// </summary>
    GENERIC_CLOSE_EVENT_POPUPS,

    /// <summary>
    /// Global parameter for bundling of Event Popups. Can not be used for Project.
    /// </summary>
    GENERIC_SHOWN_EVENT_POPUPS,

    /// <summary>
    /// Global parameter for bundling of Event Popups. Will only be used for Project.
    /// Meant to contain an array for bundling of event popups except the ones being considered in GENERIC_CLOSE_EVENT_POPUPS.
    /// </summary>
    GENERIC_CLOSE_EVENT_POPUPS_EXT,

    /// <summary>
    /// Global parameter for bundling of Event Popups. Will only be used for Project.
    /// Meant to contain an array for bundling of event popups except the ones being considered in GENERIC_SHOWN_EVENT_POPUPS.
    /// </summary>
    GENERIC_SHOWN_EVENT_POPUPS_EXT,

    /// <summary>
    /// Helper Sale
    /// </summary>
    LE_HELPER_SALE_HELPER_ID,

    /// <summary>
    /// Helper Sale
    /// </summary>
    LE_HELPER_SALE_START_TIME,

    /// <summary>
    /// Helper Sale
    /// </summary>
    LE_HELPER_SALE_END_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    HELPER_AXE_SALE_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    HELPER_AXE_SALE_END_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    ASSET_AXE_SALE_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    ASSET_AXE_SALE_END_TIME,

    /// <summary>
    /// DEBRIS specific tutorial flow.
    /// </summary>
    INITIAL_DEBRIS_BATCH_COUNT,

    /// <summary>
    /// Default no of exchange in a trade
    /// </summary>
    DEFAULT_TRADE_EXCHANGE_COUNT,

    /// <summary>
    /// Maximum showing count for themed content popup
    /// </summary>
    THEMED_CONTENT_POPUP_MAX_COUNT,

    /// <summary>
    /// Number of asset server request after which client shall send cdn latency metric (in events table)
    /// </summary>
    REQUEST_COUNT_TO_SEND_CDN_METRIC,

    /// <summary>
    /// CDN URL for content delivery
    /// </summary>
    ASSET_SERVER_URL,

    DEFAULT_NEIGHBOR_USERID,

    /// <summary>
    /// For reset if new Expansion is Placed on the Border for thicket.
    /// </summary>
    RESET_NEW_EXPANSION_THICKET,

    /// <summary>
    /// If old border has thicket which is further than the new border
    /// </summary>
    RESET_OLD_EXPANSION_THICKET,

    /// <summary>
    /// If flood border is not pointing towards semibridge.
    /// </summary>
    RESET_FINAL_BORDER_ISSUE,

    /// <summary>
    /// GMT TIME
    /// </summary>
    GOLDEN_SEED_SALE_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    GOLDEN_SEED_SALE_END_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    LOST_CARGO_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    LOST_CARGO_END_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    SCRATCHOFF_TICKET_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    SCRATCHOFF_TICKET_END_TIME,
    /// <summary>
    /// GMT TIME
    /// </summary>
    SPIN_THE_WHEEL_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    SPIN_THE_WHEEL_END_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    SPECIAL_DEBRIS_START_TIME,

    /// <summary>
    /// GMT TIME
    /// </summary>
    SPECIAL_DEBRIS_END_TIME,

    /// <summary>
    /// If Crop grows less than this time no notification would be sent.
    /// </summary>
    NOTIFICATION_MIN_TIME,

    /// <summary>
    /// Number of Notification a user can get in an hour.
    /// </summary>
    NOTIFICATION_THROTTLING_VELOCITY,

    /// <summary>
    /// Number of Notification a user can get in complete session.
    /// </summary>
    NOTIFICATION_THROTTLING_VOLUME,

    /// <summary>
    /// List of IntroPopup needed to be shown after some specified level.
    /// </summary>
    FEATURE_INTRO_POPUPS,

    /// <summary>
    /// Max limit on crops allowed on user farm for non payers.
    /// </summary>
    MAX_LIMIT_ON_CROPS,

    /// <summary>
    /// Max limit on decoration allowed on user farm for non payers.
    /// </summary>
    MAX_LIMIT_ON_DECORATIONS,

    /// <summary>
    /// Toggle to show or hide Discounts. Default should be false
    /// </summary>
    SHOW_DISCOUNT_IN_SALE_POPUP,

    /// <summary>
    /// AssetId, while selling such assets it will show in upsell to customers.
    /// </summary>
    SHOW_PREMIUM_ASSET,

    /// <summary>
    /// if time difference between resource upsell and sale event start is < passed value then we will not show the upsell.
    /// </summary>
    RESOURCE_UPSELL_RESET_TIMER,

    /// <summary>
    /// Probabilty that upsell popup will be shown to non paying user with incompatible inventory when user sells an asset.
    /// </summary>
    RESOURCE_UPSELL_PROBABILITY,

    LIMITED_EDITION_ASSETS,

    MAX_WALKING_HELPERS,

    LE_PREMIUM_ASSET_REWARD,

    LE_EXPANSION_REWARD,

    MOVIE_STUB_COLLECTABLE,

    MAX_RESOURCE_CONTRACT,

    RESET_CAN_PLACEON_THICKET,

    RESUME_SESSION_THRESHOLD,

    LOST_CARGO_SIZE,

    UNFINISHED_BUILDING_SELLING_COST,

    MOVE_TO_INVENTORY_PROGRESSIVE_TIMER,

    GAME_REMINDER_NOTIFICATION_MAX_COUNT,

    MAX_NOTIFICATION_DAILY,

    PRE_PROGRAM_NOTIFICATION_MIN_TIME,

    PRE_PROGRAM_NOTIFICATION_THROTTLING_VOLUME,

    PRE_PROGRAM_NOTIFICATION_THROTTLING_VELOCITY,

    GAME_PLAY_NOTIFICATION_MIN_TIME,

    GAME_PLAY_NOTIFICATION_THROTTLING_VOLUME,

    GAME_PLAY_NOTIFICATION_THROTTLING_VELOCITY,

    GAME_REMINDER_NOTIFICATION_MIN_TIME,

    GAME_REMINDER_NOTIFICATION_THROTTLING_VOLUME,

    GAME_REMINDER_NOTIFICATION_THROTTLING_VELOCITY,

    NOTIFICATION_WINDOW,

    NOTIFICATION_WINDOW_START_TIME,

    NOTIFICATION_WINDOW_CLOSE_TIME,

    PUSH_NOTIFICATION_FLAG,

    FAKE_ASSET_STATE_TIME_DIFF,

    REFRESH_USER_SOCIAL_DATA,

    MAX_SOCIAL_NOTIFICATION_DAILY,

    SEND_INSTALLED_APPS_FLAG,

    SEND_INSTALLED_APPS_INTERVAL,

    MAX_SOCIAL_INVITES,

    MAX_TEAM_INVITES,

    SHOW_HELPER_OUTFIT_ICON,

    SHOW_LOCATION_ICON,

    MANDATORY_FORCE_UPDATE_REQUIRED_VERSIONS,

    LE_SPECIAL_BANNER,

    INITIAL_POPUPS_INTERVAL,

    /// <summary>
    /// In this pair END comes before START, so it has the lower numeric value, unlike the other
    /// start and end pairs.
    /// </summary>
    BOGO_SALE_END_TIME,

    BOGO_SALE_START_TIME,

    BOGO_FEATURED,

    BOGO_RATIO,

    BOGO_CATEGORY,

    ADCOLONY_PRIORITY,

    ADFLURRY_PRIORITY,

    VIDEO_TEST_ENABLED,

    VIDEO_AD_INTERVAL,

    MAX_VIDEO_AD_COUNT,

    VIDEO_AD_ACTOR_ASSET_ID,

    VIDEO_AD_REWARD,

    ZOOMED_ASSET,

    JACKPOT_STARTING_TIME,

    JACKPOT_EXPIRY_TIME,

    JACKPOT_INITIAL_REWARD,

    JACKPOT_ID,

    JACKPOT_REWARD,

    /// <summary>
    /// The lowercase k is part of the name, so any case-sensitive lookup by name must match it
    /// exactly.
    /// </summary>
    JACkPOT_DATA_INTERVAL,

    JACKPOT_USER_CONTRIBUTION,

    SHOW_JACKPOT_TO_PRE_PROG_USER,

    POKE_REACTIVATE_TIME,

    ACTIVE_DURATION,

    HIBERNATE_DURATION,

    FBQUEST_ACTIVATE_COUNT,

    STATIC_DIFF_SERVICE_DISABLED,

    ALL_ASSET_VISIBILITY_LEVEL,

    ENABLE_ACRA,

    CHAT_WINDOW_SIZE,

    CHAT_SERVER_HISTORY_SIZE,

    TEAM_CHALLENGE_ENABLED,

    CHALLENGE_REFRESH_RATE,

    MAX_FB_INVITES,

    SHOW_ONLY_KIWI_GAMES,

    DISABLE_TAPJOY,
    
    /// <summary>
    /// As the last member, its value equals the number of members declared before it.
    /// </summary>
    LE_START_INDEX
}
