/// <summary>
/// A step object with start, update, done-check and finish hooks.
/// </summary>
public interface Match3IAction
{
    void OnStart();
    void Update();
    bool IsDone();
    void OnFinish();
}
