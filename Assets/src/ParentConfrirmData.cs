/*
 * Holds a parent-confirmation request: source and destination labels plus the action to run once
 * the check is accepted. Unset labels stay empty strings, and constructors without an action keep
 * the no-op default.
 */
using System;

public class ParentConfrirmData : ModalData
{
    public string Source = string.Empty;
    public string Destination = string.Empty;

    public Action OnConfirmAction = () => { };

    public  ParentConfrirmData(Action onConfirmAction)
    {
        OnConfirmAction = onConfirmAction;
    }

    public ParentConfrirmData()
    {

    }

    public ParentConfrirmData(string source, string destination, Action onConfirm)
    {
        Source = source;
        Destination = destination;
        OnConfirmAction = onConfirm;
    }
}
