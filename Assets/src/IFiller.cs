/// <summary>
/// An object set up by one Init call that hands it a StateMachine.
/// </summary>
public interface IFiller
{
    void Init(StateMachine handler);
}
