using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match's shared state: the ball, the camera, the enemy bots in passing order, the spawn
/// points and the speeds that the bots read.
/// </summary>
public class GameManagers : MonoBehaviour
{
    public static GameManagers instance;

    public delegate void BallCollisionWall();
    public static BallCollisionWall ballCollisionWall;

    /// <summary>
    /// Passes made in the current chain, shared by every bot.
    /// </summary>
    public static int numberPass;

    public List<GameObject> listBots = new List<GameObject>();
    public List<string> listNamesBotsForPass = new List<string>();
    public int countCollisionBots;
    public Vector2 lastPassEnemyBot;

    public BallController ball;
    public Camera cam;
    public Transform dynamicObjectContainer;

    public float ballSpeed = 10;
    public float enemyBotSpeed = 2;
    public float goalkeeperSpeed = 3;
    public float goalkeeperEnemySpeed = 3;

    public string enemyTeam;
    public bool isScrollPlayerController;
    public float borderCamPos;

    public List<Transform> listPoints = new List<Transform>();
    public List<Transform> listPointsHard = new List<Transform>();
    public List<Transform> listPointsVeryHard = new List<Transform>();

    public bool IsEnemyBall { get; set; }
    public bool IsPlayerGoal { get; set; }

    private void Awake()
    {
        instance = this;
    }
}
