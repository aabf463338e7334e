/*
 * A serializable record of a player entry with name, score, seed, date and id.
 */
using UnityEngine;

[System.Serializable]
public class PlayerFromServer
{
    public string player_name;
    public int player_score;
    public int seed;
    public string date;
    public string id;
}
