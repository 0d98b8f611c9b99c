/*
 * Fills a StateMachine with drop-zone states Default, Success and Fail, links each action to its
 * follow-up key, and starts in Default. In every state, a successful drop leads to Success, a
 * failed drop leads to Fail, and a tap returns to the same state's idle. Init runs FillStates
 * before ConnectStates, since GetValue returns null for pairs not yet registered.
 */
using System;

public class ZoneFiller : IFiller
{
    public void Init(StateMachine handler)
    {
        FillStates(handler);
        ConnectStates(handler);
        handler.SetDefautState(ZoneState.Default.ToString());
    }

    private void FillStates(StateMachine handler)
    {
        handler.AddToDictionary(ZoneState.Default, "idle", "default");
        handler.AddToDictionary(ZoneState.Default, "onCardSuccess", "onCardSuccess");
        handler.AddToDictionary(ZoneState.Default, "onCardFail", "onCardFail");

        //ThumbBox Actions
        handler.AddToDictionary(ZoneState.Default, "onSuccessDrop", "onDrop");
        handler.AddToDictionary(ZoneState.Default, "onFailDrop", "onWrongDrop");
        handler.AddToDictionary(ZoneState.Default, "onTap", "onTap");
        handler.AddToDictionary(ZoneState.Default, "onDefault", "onDefault");

        //Встает на место Right Answer
        handler.AddToDictionary(ZoneState.Success, "idle", "onDropRightDropZoneIdle");
        handler.AddToDictionary(ZoneState.Success, "onCardSuccess", "onCardSuccess");
        handler.AddToDictionary(ZoneState.Success, "onCardFail", "onCardFail");
        //ThumbBox Actions
        handler.AddToDictionary(ZoneState.Success, "onSuccessDrop", "onDrop");
        handler.AddToDictionary(ZoneState.Success, "onFailDrop", "onWrongDrop");
        handler.AddToDictionary(ZoneState.Success, "onTap", "onTap");

        //Встает на место Wrong Answer
        handler.AddToDictionary(ZoneState.Fail, "idle", "onDropWrongDropZoneIdle");
        handler.AddToDictionary(ZoneState.Fail, "onCardSuccess", "onCardSuccess");
        handler.AddToDictionary(ZoneState.Fail, "onCardFail", "onCardFail");
        //ThumbBox Actions
        handler.AddToDictionary(ZoneState.Fail, "onSuccessDrop", "onDrop");
        handler.AddToDictionary(ZoneState.Fail, "onFailDrop", "onWrongDrop");
        handler.AddToDictionary(ZoneState.Fail, "onTap", "onTap");
    }

    private void ConnectStates(StateMachine handler)
    {
        // Each ZoneState value needs idle, onCardSuccess, onCardFail, onTap, onSuccessDrop and
        // onFailDrop entries, or GetValue returns null and the assignment throws.
        foreach (ZoneState zoneStateEnum in Enum.GetValues(typeof(ZoneState)))
        {
            handler.GetValue(zoneStateEnum.ToString(), "onCardSuccess").nextKey = new ActionKey(zoneStateEnum.ToString(), "onCardSuccess");
            handler.GetValue(zoneStateEnum.ToString(), "onCardFail").nextKey = new ActionKey(zoneStateEnum.ToString(), "onCardFail");
            handler.GetValue(zoneStateEnum.ToString(), "idle").nextKey = new ActionKey(zoneStateEnum.ToString(), "idle");
            // onTap plays once, then the current state's idle binding loops with no state change.
            handler.GetValue(zoneStateEnum.ToString(), "onTap").nextKey = new ActionKey(zoneStateEnum.ToString(), "idle");
            // For example, onFailDrop in Default plays onWrongDrop once, switches to Fail, then
            // loops onDropWrongDropZoneIdle. In Fail itself the same drop is a same-state switch
            // with the same animations.
            handler.GetValue(zoneStateEnum.ToString(), "onSuccessDrop").nextKey = new ActionKey(ZoneState.Success.ToString(), "idle");
            handler.GetValue(zoneStateEnum.ToString(), "onFailDrop").nextKey = new ActionKey(ZoneState.Fail.ToString(), "idle");
        }
        
        // Only Default registers onDefault; it plays once and then loops the default binding.
        handler.GetValue(ZoneState.Default.ToString(), "onDefault").nextKey = new ActionKey(ZoneState.Default.ToString(), "idle");
    }
}
