/*
 * Serializable trophy tournament record: start and end time text, plus one reward list per
 * ';'-separated part of the reward text.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TrophyTournament
{
    public string startTime;
    public string endTime;
    public List<List<RewardDetails>> reward = new List<List<RewardDetails>>();

    public TrophyTournament() { }

    public TrophyTournament(string _startTime, string _endTime, List<List<RewardDetails>> _reward)
    {
        startTime = _startTime;
        endTime = _endTime;
        reward = _reward;
    }
}
