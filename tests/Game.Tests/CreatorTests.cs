// The stage creator (GameManager.creatingStage on).
using Xunit;

public class CreatorTests : GameTest
{
	/// <summary>
	/// Each click step names an object path under this screen, the handler to call and, for lists
	/// and inputs, the value it receives.
	/// </summary>
	const string Creator = "UI Root/ScreenStageCreator";

	[Fact]
	public void ObjectsAreAddedEditedAndTestPlayedWithTheStageXmlOnTheClipboard()
	{
		// The flag starts the game straight in the creator instead of the menu.
		host = new Host("--creating-stage");
		// Added objects sit at the origin, below the edit area; a drag moves the selected one under the pointer.
		string o = Run("wait 2.5",
			"click " + Creator + "/popupListTargets ScreenStageCreator.SelectTarget 0-TargetNormal", "wait 1",
			"drag 420 200 420 400",
			"click " + Creator + "/popupListObtacles ScreenStageCreator.SelectObstacle 2-ObstacleFly", "wait 1",
			"drag 900 200 1000 400",
			"click " + Creator + "/inputAnimationDelay ScreenStageCreator.ChangeAnimationDelay 0.5",
			"click " + Creator + "/inputAnimationSpeed ScreenStageCreator.ChangeAnimationSpeed 2",
			"click " + Creator + "/inputAnimationDistance ScreenStageCreator.ChangeAnimationDistance 3",
			"click " + Creator + "/popupListAnimationDirection ScreenStageCreator.SelectAnimationDirection <",
			"key uparrow");
		// The obstacle added last is still selected after its animation fields and the arrow key
		// are set.
		Assert.Contains("labelCurrentObject=\"ObstacleFly(Clone)\"", o);

		// Pressing on the target selects it; the drag moves it.
		o = Run("drag 420 420 420 450", "key uparrow", "key leftarrow",
			"click " + Creator + "/inputAnimationDelay ScreenStageCreator.ChangeAnimationDelay 1",
			"click " + Creator + " ScreenStageCreator.ButtonDuplicateObject", "wait 1",
			"click " + Creator + "/popupListObtacles ScreenStageCreator.SelectObstacle 6-ObstacleWindDown", "wait 1",
			"click " + Creator + " ScreenStageCreator.ButtonDeleteObject");
		// Deleting the wind obstacle just added leaves a target selected, and the arrow keys
		// pressed on the first target turned it to 5 degrees about z.
		Assert.Contains("labelCurrentObject=\"TargetNormal(Clone)\"", o);
		Assert.Equal(5f, StageCreator.Instance.targetsList[0].targetInfo.rotation.z, 3);

		// Testing copies the stage XML to the clipboard: the "<" direction is saved as
		// animDirection -1, and the one obstacle left is the fly, since the wind one was deleted.
		o = Run("click " + Creator + " ScreenStageCreator.ButtonTestStage", "wait 2");
		Assert.Contains("clipboard: <stage>\n  <info type=\"0\" launches=\"5\" floor=\"0\"></info>\n"
			+ "  <target id=\"0\" type=\"Target\" position=\"0.1, 14.2, 0.0\" height=\"1.05\" animDelay=\"1\" animDirection=\"1\"></target>\n"
			+ "  <target id=\"0\" type=\"Target\" position=\"3.1, 14.2, 0.0\" height=\"1\" animDelay=\"0\" animDirection=\"1\"></target>\n"
			+ "  <obstacle id=\"2\" type=\"Obstacle\" position=\"21.0, 12.4, 0.0\" size=\"1.1, 1.1, 1.1\" animDelay=\"0.5\" animDistance=\"3\" animSpeed=\"2\" animDirection=\"-1\"></obstacle>\n"
			+ "</stage>", o);
		// While testing, the button shows "||", none of the two targets is hit yet and a throw
		// leaves 998 launches.
		Assert.Contains("labelTestStage=\"||\"", o);
		Assert.Contains("targets 0/2", o);
		Assert.Contains("launches 998", Throw());

		// A second press stops the test, turns the label back to ">" and shows the creator's
		// objects again.
		o = Run("click " + Creator + " ScreenStageCreator.ButtonTestStage", "wait 1");
		Assert.Contains("labelTestStage=\">\"", o);
		Assert.False(StageCreator.Instance.testing);
		Assert.True(StageCreator.Instance.stageCretorObjectsParent.gameObject.activeSelf);
	}
}
