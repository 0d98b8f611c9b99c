/// <summary>
/// Serializable set of point values and a min and max time, holding integers only.
/// </summary>
[System.Serializable]
public class CardsObjectSuccessAlgorithmPointBalance
{
    public int cardPoints ;
    public int actionSuccessPoints ;
    public int actionFailPoints ;
    public int successPoints ;
    public int speedPoints ;
    public int minTime ;
    public int maxTime ;
}
