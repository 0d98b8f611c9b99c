/// <summary>
/// Pairs a concept's completed-level count with its total level count for the progress display.
/// </summary>
public class ConceptsCount
{
    public int learnedCount;
    public int totalCount;
}
