/// <summary>
/// Abstract base for the data objects handed to a modal when it is shown.
/// </summary>
public abstract class ModalData
{
    protected ModalData()
    {

    }
}
