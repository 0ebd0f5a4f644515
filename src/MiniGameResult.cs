/*
 * Holds a mini-game's final status and its rewards, grouped by resource type and then by reward
 * key with integer amounts.
 */
using System.Collections.Generic;
using Kiwi;

public class MiniGameResult
{
    public EMiniGameStatus gameStatus;
    public Dictionary<GameResourceType, Dictionary<object, int>> gameRewards;

    public MiniGameResult()
    {
        gameRewards = new Dictionary<GameResourceType, Dictionary<object, int>>();
    }

    public MiniGameResult(EMiniGameStatus status)
        : this()
    {
        gameStatus = status;
    }

    public void AddMiniGameRewards(GameResourceType resType, Dictionary<object, int> rewardsDict)
    {
        Dictionary<object, int> rewards = null;
        // Merging sums amounts key by key: existing {a:2} plus incoming {a:3, b:1} gives {a:5,
        // b:1}.
        if(gameRewards.ContainsKey(resType))
        {
            rewards = gameRewards[resType];
            foreach(object rewardKey in rewardsDict.Keys)
            {
                int existingAmount = 0;
                if(rewards.ContainsKey(rewardKey))
                    existingAmount = rewards[rewardKey];

                rewards[rewardKey] = (rewardsDict[rewardKey] + existingAmount);
            }
        } else
        {
            // For a new resource type, the caller's dictionary object itself is stored, so later
            // merges into that type change the caller's dictionary.
            rewards = rewardsDict;
        }

        gameRewards[resType] = rewards;
    }
}
