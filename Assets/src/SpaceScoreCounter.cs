/// <summary>
/// Each read of ScoreCount returns the current value and then adds 10, giving 10, 20, 30 until it
/// is reset to 10.
/// </summary>
public class SpaceScoreCounter
{
    private int scoreCount;

    public SpaceScoreCounter ()
    {
        ResetScoreCount ();
    }

    public int ScoreCount
    {
        get {
            var score = scoreCount;
            scoreCount += 10;
            return score;
        }
    }

    public void ResetScoreCount ()
    {
        scoreCount = 10;
    }
}
