/*
 * Top-level shape of the leaderboard reply, holding the local and global row lists.
 */
using System.Collections.Generic;

public class RootObject
{
    public List<LocalLeaderBoardList> localLeaderBoardList { get; set; }
    public List<GlobalLeaderBoardList> globalLeaderBoardList { get; set; }
}
