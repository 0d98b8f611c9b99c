/*
 * Fills a StateMachine with the tap states Default, Success and Fail, links each action to its
 * follow-up key, and starts in Default. From any state, a right tap leads to Success and a wrong
 * tap to Fail. The tap animation plays once, then that state's idle binding loops.
 */
using System;

public class TapFiller : IFiller
{
    public void Init(StateMachine handler)
    {
        FillStates(handler);
        ConnectStates(handler);
        handler.SetDefautState(TapState.Default.ToString());
    }

    private void FillStates(StateMachine handler)
    {
        //idle - right, onCardSuccess - right, onCardFail - wrong

        handler.AddToDictionary(TapState.Default, "idle", "default");
        handler.AddToDictionary(TapState.Default, "onCardSuccess", "onCardSuccess");
        handler.AddToDictionary(TapState.Default, "onCardFail", "onCardFail");

        handler.AddToDictionary(TapState.Default, "onRightTap", "onRightTap");
        handler.AddToDictionary(TapState.Default, "onWrongTap", "onWrongTap");
        handler.AddToDictionary(TapState.Default, "onDefault", "onDefault");

        handler.AddToDictionary(TapState.Success, "idle", "afterRightTap");
        handler.AddToDictionary(TapState.Success, "onCardSuccess", "onCardSuccess");
        handler.AddToDictionary(TapState.Success, "onCardFail", "onCardFail");
        handler.AddToDictionary(TapState.Success, "onRightTap", "onRightTap");
        handler.AddToDictionary(TapState.Success, "onWrongTap", "onWrongTap");

        handler.AddToDictionary(TapState.Fail, "idle", "afterWrongTap");
        handler.AddToDictionary(TapState.Fail, "onCardSuccess", "onCardSuccess");
        handler.AddToDictionary(TapState.Fail, "onCardFail", "onCardFail");
        handler.AddToDictionary(TapState.Fail, "onRightTap", "onRightTap");
        handler.AddToDictionary(TapState.Fail, "onWrongTap", "onWrongTap");
    }

    private void ConnectStates(StateMachine handler)
    {
        // Each TapState value needs idle, onRightTap, onWrongTap, onCardSuccess and onCardFail
        // entries, or GetValue returns null and the assignment throws.
        foreach (TapState zoneStateEnum in Enum.GetValues(typeof(TapState)))
        {
            string stateEnum = zoneStateEnum.ToString();
            handler.GetValue(stateEnum, "idle").nextKey = new ActionKey(stateEnum, "idle");
            handler.GetValue(stateEnum, "onRightTap").nextKey = new ActionKey(TapState.Success.ToString(), "idle");
            handler.GetValue(stateEnum, "onWrongTap").nextKey = new ActionKey(TapState.Fail.ToString(), "idle");
            // Card results point at themselves, so Play loops their animation without waiting or
            // changing state.
            handler.GetValue(stateEnum, "onCardSuccess").nextKey = new ActionKey(stateEnum, "onCardSuccess");
            handler.GetValue(stateEnum, "onCardFail").nextKey = new ActionKey(stateEnum, "onCardFail");
        }

        // Only Default registers onDefault. It plays onDefault once, then loops the default
        // binding and stays in Default.
        handler.GetValue(TapState.Default.ToString(), "onDefault").nextKey = new ActionKey(TapState.Default.ToString(), "idle");
    }
}
