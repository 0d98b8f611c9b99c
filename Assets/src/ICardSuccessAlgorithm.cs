/// <summary>
/// Turns submitted notifications into two flags, action right and card complete, which can also be
/// set directly.
/// </summary>
public interface ICardSuccessAlgorithm
{
    void SubmitAction(Notification notification);
    bool IsActionRight();
    bool IsCardComplete();
    void SetActionRight(bool isRight);
    void SetCardComplete(bool isComplete);
}
