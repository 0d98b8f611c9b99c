/// <summary>
/// Holds per-card scoring data, with a best-score property that only rises and a maximum fixed by
/// the constructor.
/// </summary>
[System.Serializable]
public class CardScore {

    public float currentScore;
    public float currentCardTime;
    public float cardSessionTime;
    public bool wasPlayed;

    public CardScore(int maxCard) {
        MaxScore = maxCard;
    }

    public float CurrentScore {
        get { return currentScore; }
        // Lower or equal values are ignored, so this keeps the highest score assigned through the
        // property. Writing the currentScore field directly skips the check.
        set {
            if (value > currentScore)
                currentScore = value;
        }
    }

    public int MaxScore { get; private set; }
}
