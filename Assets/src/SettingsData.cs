/// <summary>
/// Modal data type with no fields or setup of its own.
/// </summary>
public class SettingsData : ModalData
{
    public SettingsData()
    {

    }
}
