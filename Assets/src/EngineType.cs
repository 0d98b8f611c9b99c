/// <summary>
/// Kinds of engine: the base Engine, TapEngine and DragAndDropEngine.
/// </summary>
public enum EngineType
{
    Engine,
	TapEngine,
    DragAndDropEngine,
}
