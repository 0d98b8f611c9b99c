/*
 * Plays the first launch's level once in the Player and takes four dumps: after two taps made
 * while paused by the back key, after the back key resumes, after Help, and after Next. The
 * expected texts then show what each step did.
 */
using Xunit;

// The level's GUI on the first launch's level (card c101, which has a tutorial): back key, pause (taps refused), help, next.
public class LevelGuiTests
{
	[Fact]
	public void BackKeyPausesAndResumesHelpRestartsTheCardWithItsTutorialAndNextSkipsIt()
	{
		string log = PlayerRun.Run("frames 200\nkey escape\ntap 800 360\nframes 10\ntap 800 360\nframes 5\ndump\nkey escape\nframes 5\ndump\n"
			+ "click GUI/LevelGUI/Buttons/PauseButton\nframes 10\nclick GUI/LevelGUI/PausePanel/HelpButton\nframes 30\ndump\n"
			+ "click GUI/LevelGUI/Buttons/NextButton\nframes 200\ndump\n");
		// Each part holds one dump and the log written up to the next one. That is why the restart
		// from Help shows up in dumps[2] and the skipped card in dumps[3].
		string[] dumps = log.Split("\nResolutionManager [");

		Assert.Equal(5, dumps.Length);
		Assert.Contains("\n    Buttons (inactive) [", dumps[1]);
		Assert.Contains("\n    PausePanel [", dumps[1]);
		Assert.DoesNotContain("exitFlag=autoRestart", log);
		Assert.Contains("\n    PausePanel (inactive) [", dumps[2]);
		Assert.Contains("exitFlag=restart", dumps[2]);
		Assert.Contains("\n  Tutorial Manager Holder [Transform, Manager, Canvas, CardTutorialExecutor]\n    Net(Clone) [", dumps[3]);
		Assert.Contains("\n    Circle [Transform, LineRenderer, HighlightCircle]", dumps[3]);
		Assert.Contains("end Card {courseId=tens-ones-en, levelId=101, id=c101, exitFlag=skipped, success=False, help=True", dumps[3]);
		Assert.Contains("\n  MapGUI [", dumps[4]);
	}
}
