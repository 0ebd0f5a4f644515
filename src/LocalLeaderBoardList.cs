/*
 * Holds one local leaderboard row as deserialized from the server's JSON, with the rank the
 * display counts up from.
 */
using System;

public class LocalLeaderBoardList
{
    public int userId { get; set; }
    public string levels { get; set; }
    public string name { get; set; }
    public string shardId { get; set; }
    public string portrait { get; set; }
    public string score { get; set; }
    public int rank { get; set; }

    public string getUnmangledName
    {
        get
        {
            // Returns the text before the first "_____"; a name without that separator comes back
            // whole.
            string[] delimiters = new string[] { "_____" };
            string[] processed = name.Split(delimiters, StringSplitOptions.None);
            return processed[0];
        }
    }
}
