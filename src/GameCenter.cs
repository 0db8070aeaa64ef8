/*
 * Registers itself as the static instance when started and opens the platform's leaderboard screen
 * on request.
 */
using UnityEngine;

public class GameCenter : MonoBehaviour
{
    public static GameCenter instance;

    void Start()
    {
        instance = this;
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
