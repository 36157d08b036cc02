/*
 * Holds the rank and name text fields of one leaderboard row, which LeaderboardView fills.
 */
using TMPro;
using UnityEngine;

public class Top25Data : MonoBehaviour
{
    public TMP_Text rank;
    public TMP_Text playerName;
}
