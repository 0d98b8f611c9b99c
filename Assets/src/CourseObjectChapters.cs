/*
 * Serializable chapter record adding name, information, width, type, extension tags and card and
 * level counts to BaseObjectInfo.
 */
using System.Collections.Generic;

[System.Serializable]
public class CourseObjectChapters : BaseObjectInfo
{
    public string name  = string.Empty;
    public string information  = string.Empty;
    public int chapterWidth ;
    public string type  = string.Empty;
    public List<string> extensionTags = new List<string>();
    public int cardsCount ;
    public int levelsCount ;
}
