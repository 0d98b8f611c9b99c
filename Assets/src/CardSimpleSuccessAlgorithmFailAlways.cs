/*
 * Reports failure by default: both flags start false and SubmitAction ignores its notification, so
 * the action counts as wrong and the card as incomplete unless a caller sets them otherwise.
 */
using SuccessAlgoritmFilters;
using UnityEngine;

public class CardSimpleSuccessAlgorithmFailAlways : ICardSuccessAlgorithm
{
    private bool isActionRight = false;
    private bool isCardComplete = false;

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
