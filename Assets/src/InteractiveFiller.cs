/// <summary>
/// Registers one NoState state with idle, onCardSuccess and onCardFail; only idle gets a nextKey,
/// looping to itself.
/// </summary>
public class InteractiveFiller : IFiller
{
    public void Init(StateMachine handler)
    {
        handler.AddToDictionary("NoState", "idle", "default");
        handler.AddToDictionary("NoState", "onCardSuccess", "onCardSuccess");
        handler.AddToDictionary("NoState", "onCardFail", "onCardFail");

        handler.GetValue("NoState", "idle").nextKey = new ActionKey("NoState", "idle");
        handler.SetDefautState("NoState");
    }
}
