/// <summary>
/// Static container holding only the nested static class Types, which declares no members.
/// </summary>
public static class MRGlobals
{
    public static class Types
    {
    }
}
