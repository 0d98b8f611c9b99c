/*
 * Fills a StateMachine with drag-card states and the animation each action binds to, then links
 * actions to their follow-up keys. Init must run FillStates before ConnectStates, because
 * ConnectStates reaches entries through GetValue, which returns null for unregistered pairs.
 * Default's onFocus leads to Focus, and a drop in Focus leads to Default, Success or Fail.
 */
using System;

public class DragFiller : IFiller
{
    private StateMachine currentHandler;

    public void Init(StateMachine handler)
    {
        currentHandler = handler;
        FillStates();
        ConnectStates();
        // SetDefautState writes the field directly, so OnStateChanged does not fire for the
        // starting Default state.
        handler.SetDefautState(DragState.Default.ToString());
    }

    private void FillStates()
    {
        currentHandler.AddToDictionary(DragState.Default, "idle", "default");
        currentHandler.AddToDictionary(DragState.Default, "onCardSuccess", "onCardSuccess");
        currentHandler.AddToDictionary(DragState.Default, "onCardFail", "onCardFail");
        currentHandler.AddToDictionary(DragState.Default, "onFocus", string.Empty);

        currentHandler.AddToDictionary(DragState.Focus, "idle", "onFocus");
        currentHandler.AddToDictionary(DragState.Focus, "onSuccessDrop", "onDropRightDropZone");
        currentHandler.AddToDictionary(DragState.Focus, "onFailDrop", "onDropWrongDropZone");
        currentHandler.AddToDictionary(DragState.Focus, "onMissDrop", "onDropOutsideDropZone");
        currentHandler.AddToDictionary(DragState.Focus, "onCardSuccess", "onCardSuccess");
        currentHandler.AddToDictionary(DragState.Focus, "onCardFail", "onCardFail");

        //Встает на место Right Answer
        currentHandler.AddToDictionary(DragState.Success, "idle", "onDropRightDropZoneIdle");
        currentHandler.AddToDictionary(DragState.Success, "onCardSuccess", "onCardSuccess");
        currentHandler.AddToDictionary(DragState.Success, "onCardFail", "onCardFail");
        // The Success and Fail onTap entries get no nextKey, so they play once and leave the state
        // unchanged.
        currentHandler.AddToDictionary(DragState.Success, "onTap", "onTapInDropZone");

        //Встает на место Wrong Answer
        currentHandler.AddToDictionary(DragState.Fail, "idle", "onDropWrongDropZoneIdle");
        currentHandler.AddToDictionary(DragState.Fail, "onCardSuccess", "onCardSuccess");
        currentHandler.AddToDictionary(DragState.Fail, "onCardFail", "onCardFail");
        currentHandler.AddToDictionary(DragState.Fail, "onTap", "onTapInDropZone");
    }

    private void ConnectStates()
    {
        // Each DragState value needs idle, onCardSuccess and onCardFail entries; a missing one
        // makes GetValue return null and the assignment throw.
        foreach (DragState stateEnum in Enum.GetValues(typeof (DragState)))
        {
            currentHandler.GetValue(stateEnum.ToString(), "onCardSuccess").nextKey = new ActionKey(stateEnum.ToString(), "onCardSuccess");
            currentHandler.GetValue(stateEnum.ToString(), "onCardFail").nextKey = new ActionKey(stateEnum.ToString(), "onCardFail");
            currentHandler.GetValue(stateEnum.ToString(), "idle").nextKey = new ActionKey(stateEnum.ToString(), "idle");
            // Only Default registers onFocus; its follow-up lies in another state, so Play
            // switches to Focus and then loops Focus's idle binding, onFocus.
            if (stateEnum == DragState.Default) 
            {
                currentHandler.GetValue(stateEnum.ToString(), "onFocus").nextKey = new ActionKey(DragState.Focus.ToString(), "idle");
            }
        }
        // Drop actions exist only in Focus, so they are linked outside the loop. For example,
        // onSuccessDrop plays onDropRightDropZone once, switches to Success, then loops
        // onDropRightDropZoneIdle.
        currentHandler.GetValue(DragState.Focus.ToString(), "onMissDrop").nextKey = new ActionKey(DragState.Default.ToString(), "idle");
        currentHandler.GetValue(DragState.Focus.ToString(), "onSuccessDrop").nextKey = new ActionKey(DragState.Success.ToString(), "idle");
        currentHandler.GetValue(DragState.Focus.ToString(), "onFailDrop").nextKey = new ActionKey(DragState.Fail.ToString(), "idle");
    }
}
