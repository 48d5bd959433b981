/// <summary>
/// Plain data holders for tournament results: TournamentDetails carries one slot's times, ids,
/// claim flag and score, and TournamentPlayersDetails is one leaderboard row.
/// </summary>
public class TournamentDetails
{
    public string CompletionTime;
    public string StartTime;
    public string EndTime;
    public string Unique_Id;
    public int Tournament_Id;
    public int SlotNo;
    public int isClaim;
    public string Message;
    public int Score;

}
public class TournamentPlayersDetails
{
    public string Unique_Id;
    public int Tournament_Id;
    public int SlotNo;
    public int Score;
    public string Name;
    public string tournamentName;

    public TournamentPlayersDetails() { }

    /// <summary>
    /// When omitted, Name defaults to "Guest User" and tournamentName to empty, as in
    /// TournamentController's calls.
    /// </summary>
    public TournamentPlayersDetails(string _uniqueId, int _tournamentId, int _slotId, int _score,string _tournamentName="", string _name="Guest User")
    {
        Unique_Id = _uniqueId;
        Tournament_Id = _tournamentId;
        SlotNo = _slotId;
        Score = _score;
        Name = _name;
        tournamentName =_tournamentName;
    }

}
