/// <summary>
/// Serializable concept group record with an id, name and level count.
/// </summary>
[System.Serializable]
public class CourseOjectconceptGroups
{
    public string id  = string.Empty;
    public string name  = string.Empty;
    public int levelsCount ;
}
