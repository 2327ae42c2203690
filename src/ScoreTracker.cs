/// <summary>
/// The run's score: each row climbed scores the multiplier, Factor plus Bonus.
/// </summary>
public class ScoreTracker
{
    private TrackingEngine trackingEngine;

    public ScoreTracker(TrackingEngine trackingEngine)
    {
        this.trackingEngine = trackingEngine;
    }

    public int Factor { get; private set; }

    public int Bonus { get; set; }

    public int Score { get; private set; }

    public void SetScoreFactor(int factor)
    {
        Factor = factor;
    }

    public void Jump(int rows)
    {
        // Points are rows times Factor plus Bonus: with Factor 2 and Bonus 1, three rows add 9.
        // The tracking engine gets the 9, not the running total.
        int points = rows * (Factor + Bonus);
        Score += points;
        trackingEngine.ScoreProgress(points);
    }

    public void NewGame()
    {
        Score = 0;
        Bonus = 0;
    }

    /// <summary>
    /// NewGame clears only Score and Bonus, so this raise lasts across runs until SetScoreFactor
    /// replaces it.
    /// </summary>
    public void MissionSetCompleted()
    {
        Factor++;
    }
}
