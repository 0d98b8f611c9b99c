using Xunit;

// The map camera, as a person starts the Player.
public class MapCameraTests
{
	// Level 101 won on the first launch; the next launch focuses on the player by level 102 (x 700, idle offset -70).
	// A swipe to the left carries the camera to the workspace's end: the 2048 wide chapter less half a view (531.6).
	[Fact]
	public void MapStartFocusesOnThePlayerAndASwipeStopsAtTheMapsEnd()
	{
		string data = PlayerRun.NewDataFolder();
		PlayerRun.Run("frames 200\ntap 480 360\nframes 400\n", data: data);
		string log = PlayerRun.Run("frames 120\ndump\ndrag 1100 360 300 360\nframes 120\ndump\n", data: data);

		int focus = log.IndexOf("SwipeCamera] at (630.0, 0.0, -10.0) size 299");
		Assert.True(focus > 0, log);
		Assert.True(log.IndexOf("SwipeCamera] at (1516.4, 0.0, -10.0)") > focus, log);
	}
}
