/// <summary>
/// One road scenario: id, object sequence, number range, difficulty.
/// </summary>
public class BikeScenario
{
	public string id;
	public BikeScenariosParcer.RoadObjects[] scenario;
	public int minNumber;
	public int maxNumber;
	public int difficulty;
}
