/*
 * Reports success by default: both flags start true and SubmitAction ignores its notification, so
 * the action counts as right and the card as complete until a setter changes them.
 */
using SuccessAlgoritmFilters;
using UnityEngine;

public class CardSimpleSuccessAlgorithm : ICardSuccessAlgorithm
{
    private bool isActionRight = true;
    private bool isCardComplete = true;

    public void SubmitAction(Notification notification)
    {
        
    }

    public bool IsActionRight()
    {
        return isActionRight;
    }

    public bool IsCardComplete()
    {
        return isCardComplete;
    }

    public void SetActionRight(bool isRight)
    {
        this.isActionRight = isRight;
    }

    public void SetCardComplete(bool isComplete)
    {
        this.isCardComplete = isComplete;
    } 
}
