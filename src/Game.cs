/// <summary>
/// One World Cup play-off match; the score is kept in team1/team2 order.
/// </summary>
[System.Serializable]
public class Game
{
    public int stage;
    public Team team1;
    public Team team2;
    public int score1;
    public int score2;

    public void SetScore(int score1, int score2)
    {
        this.score1 = score1;
        this.score2 = score2;
    }
}
