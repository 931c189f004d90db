/*
 * Runs the game from one command script through Game.Run and checks later screen listings to track
 * where the draggable objects, the bar entries and the DeadlyStone hazard sit as objects are
 * placed one at a time, after a restart, and when hits land.
 */
using Xunit;

public class PlacingTests
{
	[Fact]
	public void ObjectsArePlacedInTurnWithTheBarFollowingThenTheHazardsStartAndRestartPutsThemBack()
	{
		string _out = Game.Run(Game.ToLevel1 + "wait 2\nscreen\ndrag 150 68 300 100\nscreen\n" + Game.PlaceFirst + "\nwait 0.5\nscreen\n"
			+ Game.PlaceSecond + "\nwait 0.5\nscreen\n" + Game.HudRestart + "\nscreen\n" + Game.PlaceFirst + "\nwait 0.5\nscreen\n");
		// the first object waits at its start, the second stands in the bar
		foreach (int i in new[] { 1, 2, 5 })
		{
			// Screens 1, 2 and 5 all come before any placement: at start, after the rejected drag,
			// and right after the restart.
			string _start = Game.After(_out, "screen", i);
			Assert.Equal(new[] { 150, 68 }, Shown.Object(_start, "Draggable1"));
			Assert.Null(Shown.Object(_start, "Draggable2"));
			Assert.Null(Shown.Object(_start, "BarObject 0"));
			Assert.NotNull(Shown.Object(_start, "BarObject 1"));
			Assert.Contains("object DeadlyStone 300 68 alpha 1\n", _start);
		}
		// dropped above the ObjectLimit line it went back, and nothing was placed
		Assert.DoesNotContain("ShowBubble", Game.After(_out, "drag 150 68 300 100"));
		// The stone's height before anything is placed is the baseline for showing it stays still
		// after the first placement.
		int _stoneY = Shown.Object(Game.After(_out, "screen"), "DeadlyStone")[1];

		string _first = Game.After(_out, "screen", 3);
		Assert.Contains("ShowBubble - ", Game.After(_out, Game.PlaceFirst));
		Assert.Equal(new[] { 300, 400 }, Shown.Object(_first, "Draggable1"));
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_first, "Draggable2"));
		Assert.Null(Shown.Object(_first, "BarObject 1"));
		Assert.Equal(_stoneY, Shown.Object(_first, "DeadlyStone")[1]);

		string _last = Game.After(_out, "screen", 4);
		Assert.Equal(new[] { 600, 400 }, Shown.Object(_last, "Draggable2"));
		// Once the second and last object is placed, the stone's y passes 300, so the hazards have
		// started.
		Assert.True(Shown.Object(_last, "DeadlyStone")[1] > 300, _last);

		// after the restart the first object is current again, and the hazards wait for the last one
		string _again = Game.After(_out, "screen", 6);
		Assert.Equal(new[] { 300, 400 }, Shown.Object(_again, "Draggable1"));
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_again, "Draggable2"));
		// Equal stone positions at screens 5 and 6 show the hazard waits until the last object is
		// placed again.
		Assert.Equal(Shown.Object(Game.After(_out, "screen", 5), "DeadlyStone"), Shown.Object(_again, "DeadlyStone"));
	}

	[Fact]
	public void APlacedObjectComesAliveWhileTheCurrentOneStaysKinematic()
	{
		string _out = Game.Run(Game.ToLevel1 + Game.PlaceFirst + "\nhit Snail Draggable1 50\nhit Snail Draggable2 50\nwait 1\nscreen\n");
		string _listing = Game.After(_out, "screen");
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_listing, "Draggable2"));
		int[] _placed = Shown.Object(_listing, "Draggable1");
		// Both coordinates past 320 and 410 mean the placed object left its drop point of 300 400.
		Assert.True(_placed[0] > 320 && _placed[1] > 410, "the placed object did not move towards the snail: " + _placed[0] + " " + _placed[1]);
	}
}
