using UnityEngine;

/// <summary>
/// The classic endless mode's manager; only the members that the bots read are part of this code.
/// </summary>
public class EndlessManager : MonoBehaviour
{
    public static EndlessManager instance;

    public delegate void StartRoundLoad();
    public static StartRoundLoad StartRoundGame;
    public delegate void GameOver();
    public static GameOver gameOver;
    public delegate void GoalPlayer();
    public static GoalPlayer goalPlayer;
    public delegate void NextRoundLoad();
    public static NextRoundLoad NextRoundGame;

    public int countGoal;

    private void Awake()
    {
        instance = this;
    }
}
