/*
 * Passes every submitted move to a PelrinixSuccessAlgorithm built over the card's entity source,
 * and answers both questions, whether the move is right and whether the card is complete, from
 * that object.
 */
using Pelrinix;
using SuccessAlgoritmFilters;
using UnityEngine;

public class CardSuccessAlgorithm : ICardSuccessAlgorithm
{
    /// <summary>
    /// The only source of the results returned by IsActionRight and IsCardComplete.
    /// </summary>
    private readonly PelrinixSuccessAlgorithm pelrinixAlgorithm;
    private bool defaultIsActionRight = true;
    private bool defaultIsCardComplete = true;

    public CardSuccessAlgorithm(IFilterEntitySource<string, string> source, string luaScript)
    {
        pelrinixAlgorithm = new PelrinixSuccessAlgorithm(source, luaScript);
    }

    /// <summary>
    /// The notification is forwarded unchanged, so the next IsActionRight and IsCardComplete calls
    /// reflect it.
    /// </summary>
    public void SubmitAction(Notification notification)
    {
        pelrinixAlgorithm.SubmitAction(notification);
    }

    public bool IsActionRight()
    {
        return pelrinixAlgorithm.IsActionRight();
    }

    public bool IsCardComplete()
    {
        return pelrinixAlgorithm.IsCardComplete();
    }

    public void SetActionRight(bool isRight)
    {
        defaultIsActionRight = isRight;
    }

    public void SetCardComplete(bool isComplete)
    {
        defaultIsCardComplete = isComplete;
    }
}
