/// <summary>
/// Shows a drag-and-drop highlight from Source to Destination through the tutorial Manager, only
/// when both are set.
/// </summary>
public class DragNDropCommand : TutorialCommand {

    public override void DoCommand() {
        if (Source != null && Destination != null)
            Braredex.Tutorial.Manager.Instance.HighlightDragNDrop(Source, Destination);
    }
}
