/*
 * A serializable record of one client's game counts and app version.
 */
using System;

[Serializable]
public class PlayerStatisticsBean
{
    public string clientId;
    public string clientLabel;
    public int gamesStarted;
    public int gamesWon;
    public int gamesLost;
    public string appVersion;
}
