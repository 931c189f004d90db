/*
 * Plays levels to their end through Game.Run scripts and checks the end dialog's three stars and
 * its restart, next and menu buttons, the saved scores a later run reads, the credits after the
 * last level, and deaths that restart the level. Stars are found with Shown.Gui, whose uv shows
 * whether each was earned and whose x of 340, 460 or 580 gives its slot. Tests that pass one prefs
 * path to two runs rely on Game.Run saving to it and loading from it.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LevelEndTests
{
	/// <summary>
	/// These are the end dialog's three star textures, which the tests find by name to compare slot
	/// and uv.
	/// </summary>
	private const string Snail = "sprites/end_dialog/star-snail", Hourglass = "sprites/end_dialog/star-hourglass", Stars = "sprites/end_dialog/star-star";

	[Fact]
	public void TheRescuedSnailEarnsItsStarsWhoseScoreOpensTheNextLevelAndTheEndDialogButtonsWork()
	{
		string _prefs = Path.GetTempFileName() + ".json";
		// One prefs file spans the script. Level 1 is won with the star, restarted from the
		// dialog, won again and left by Next. Level 2 is then won and the dialog's menu button
		// leads to the level select, which is dumped fourth.
		string _out = Game.Run(Game.ToLevel1 + Game.PlaceBoth + "touch Star Snail\nwait 2.5\nscreen\n" + Game.EndRestart + "\nscreen\n" + Game.PlaceBoth + "wait 2.5\n"
			+ Game.EndNext + "\nscreen\n" + Game.PlaceBoth + "wait 2.5\n" + Game.EndMenu + "\nscreen\n", _prefs);
		string _end = Game.After(_out, "screen");
		Assert.Contains("gui \"Level 1 done!\"", _end);
		// All three stars show uv 0 0, so each is earned, in the order snail, hourglass, stars.
		Assert.Equal("340 334 0 0", Shown.Gui(_end, Snail));
		Assert.Equal("460 334 0 0", Shown.Gui(_end, Hourglass));
		Assert.Equal("580 334 0 0", Shown.Gui(_end, Stars));
		string _restarted = Game.After(_out, "screen", 2);
		Assert.Contains("gui \"Level 1\"", _restarted);
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_restarted, "Draggable1"));
		string _next = Game.After(_out, "screen", 3);
		Assert.Contains("gui \"Level 2\"", _next);
		Assert.NotNull(Shown.Object(_next, "DeadlySun"));
		// Level 1 shows three stars and level 2 two. Level 3 is open with none, and level 4 is
		// still locked at alpha 0.5.
		Assert.Equal(new[] { "alpha 1 stars ***", "alpha 1 stars **", "alpha 1 stars ", "alpha 0.5 stars " }, Shown.Levels(Game.After(_out, "screen", 4)).Take(4));

		// the next run reads the saved scores
		string _again = Game.Run(Game.ToLevelSelect + "screen\n", _prefs);
		Assert.Equal(new[] { "alpha 1 stars ***", "alpha 1 stars **", "alpha 1 stars ", "alpha 0.5 stars " }, Shown.Levels(Game.After(_again, "screen")).Take(4));
	}

	[Fact]
	public void TheHourglassStarStaysUntilTheCountdownIsPastMinus09AndTheStarsStarTakesItsPlace()
	{
		// placed at 109.5 s the countdown stops at about -0.65 s when the snail is rescued
		string _out = Game.Run(Game.ToLevel1 + "wait 9.5\n" + Game.PlaceBoth + "wait 1.9\nscreen\nwait 0.5\nscreen\n");
		Assert.Contains("gui \"-00:01\"", Game.After(_out, "screen"));
		string _end = Game.After(_out, "screen", 2);
		Assert.Equal("460 334 0 0", Shown.Gui(_end, Hourglass));
		Assert.Equal("580 334 0 0.5", Shown.Gui(_end, Stars));

		string _prefs = Path.GetTempFileName() + ".json";
		// After the 14 s wait the countdown is well past -0.9, so the hourglass is lost. The
		// earned stars star moves to 460 and the hourglass drops to the unearned last slot.
		_out = Game.Run(Game.ToLevel1 + "wait 14\ntouch Star Snail\n" + Game.PlaceBoth + "wait 2.5\nscreen\n", _prefs);
		_end = Game.After(_out, "screen");
		Assert.Equal("340 334 0 0", Shown.Gui(_end, Snail));
		Assert.Equal("460 334 0 0", Shown.Gui(_end, Stars));
		Assert.Equal("580 334 0 0.5", Shown.Gui(_end, Hourglass));
		// The saved levels_cfg string must begin with these two rows.
		Assert.Contains("\"levels_cfg\":\"1,2\\n0,0\\n", File.ReadAllText(_prefs));
	}

	// the play button is placed each frame, after a resize at its new place
	[Fact]
	public void AfterTheLastLevelTheCreditsShowAndTheirPlayButtonGoesToTheMainMenu()
	{
		// Game.Progress(23) opens level 24, whose level select button is at 746 643. After the win
		// the window grows to 1280 960, and the click at 802 602 must hit the credits' play button
		// at its new place.
		string _out = Game.Run(Game.ToLevelSelect + "click 746 643\nwait 1\nscreen\n" + Game.PlaceBoth + "wait 2.5\nscreen\nresize 1280 960\nclick 802 602\nscreen\n", Game.Progress(23));
		Assert.Contains("switch to level 24", _out);
		// the HUD's level label, centred on 512 for its longer number
		Match _label = Regex.Match(Game.After(_out, "screen"), "gui \"Level 24\" (\\d+) \\d+ (\\d+) ");
		// The label's x plus half its width must be within a pixel of 512, e.g. 480 + 64 / 2 =
		// 512.
		Assert.InRange(int.Parse(_label.Groups[1].Value) + int.Parse(_label.Groups[2].Value) / 2, 511, 513);
		string _credits = Game.After(_out, "screen", 2);
		Assert.Contains("gui \"You finished the game!\"", _credits);
		Assert.Contains("gui sprites/end_dialog/play ", _credits);
		Assert.DoesNotContain("done!", _credits);
		string _menu = Game.After(_out, "screen", 3);
		Assert.Contains("gui sprites/main_menu/play ", _menu);
		Assert.DoesNotContain("You finished the game!", _menu);
	}

	[Fact]
	public void AKilledOrFallenSnailSaysSoAndTheLevelRestarts()
	{
		string _prefs = Path.GetTempFileName() + ".json";
		// The stone hit at force 5 kills the snail, and the 2.2 s wait lets the level restart.
		// After a placement, moving the snail to x 2000 takes it off screen.
		string _out = Game.Run(Game.ToLevel1 + Game.HudStart + "\nwait 0.2\nhit Snail DeadlyStone 5\nscreen\nwait 2.2\nscreen\nwait 0.3\n" + Game.PlaceFirst
			+ "\nmove Snail 2000 300\nscreen\n", _prefs);
		Assert.Matches(new Regex("ShowBubble - (Oh my shell!|Ouch! That hurt.)"), Game.After(_out, "hit Snail DeadlyStone 5"));
		string _dead = Game.After(_out, "screen");
		Assert.Contains("object DeadInside 512 518 alpha 1", _dead);
		Assert.Contains("sound sounds/death_", _dead);
		string _restarted = Game.After(_out, "screen", 2);
		Assert.DoesNotContain("done!", _restarted);
		Assert.Contains("object Snail 512 518 alpha 1", _restarted);
		Assert.Contains("object DeadInside 512 518 alpha 0", _restarted);

		Assert.Contains("Snail fallen off screen!", _out);
		string _fallen = Game.After(_out, "screen", 3);
		Assert.Contains("sound sounds/death_", _fallen);
		Assert.Equal(new[] { 512, 518 }, Shown.Object(_fallen, "Snail"));
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_fallen, "Draggable1"));
		// The death and the fall each count an attempt, giving 2 in the prefs file.
		Assert.Contains("\"_level1atts\":2", File.ReadAllText(_prefs));

		// fallen while a restart's reset still holds the next one: said once, and the level restarts after
		_out = Game.Run(Game.ToLevel1 + Game.HudRestart + "\nmove Snail 2000 300\nwait 0.2\nwait 0.5\nscreen\n");
		Assert.Single(Regex.Matches(_out, "Snail fallen off screen!"));
		Assert.Equal(new[] { 512, 518 }, Shown.Object(Game.After(_out, "screen"), "Snail"));
	}

	[Fact]
	public void TheSunEndsItsLevelOncePlacedOrStartedAndRestartsItWhenItKillsTheSnail()
	{
		// Game.Progress(1) opens level 2 through its button at 422 198. The script places both
		// objects to set the sun off, restarts from the end dialog, lets the sun kill the snail,
		// and then uses the start button alone.
		string _out = Game.Run(Game.ToLevelSelect + "click 422 198\nwait 1\nscreen\n" + Game.PlaceBoth + "wait 0.5\nscreen\nwait 2\nscreen\n" + Game.EndRestart + "\n"
			+ Game.PlaceBoth + "wait 0.5\nhit Snail DeadlySun 5\nwait 2\nscreen\nwait 0.3\n" + Game.HudStart + "\nwait 2.5\nscreen\n", Game.Progress(1));
		string _start = Game.After(_out, "screen");
		Assert.Contains("gui \"Level 2\"", _start);
		Assert.Null(Shown.Object(_start, "DeadlyStone"));
		// Before anything is placed the sun waits at 100 168, and level 2 has no stone.
		Assert.Equal(new[] { 100, 168 }, Shown.Object(_start, "DeadlySun"));
		// halfway to the snail at 512 518
		int[] _sun = Shown.Object(Game.After(_out, "screen", 2), "DeadlySun");
		Assert.InRange(_sun[0], 250, 360);
		Assert.InRange(_sun[1], 290, 400);
		Assert.Contains("gui \"Level 2 done!\"", Game.After(_out, "screen", 3));

		Assert.Matches(new Regex("ShowBubble - (Oh my shell!|Ouch! That hurt.)"), Game.After(_out, "hit Snail DeadlySun 5"));
		string _restarted = Game.After(_out, "screen", 4);
		Assert.DoesNotContain("done!", _restarted);
		Assert.Equal(new[] { 100, 168 }, Shown.Object(_restarted, "DeadlySun"));
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_restarted, "Draggable1"));

		// The start press alone sets the sun off and ends the level, since Draggable1 is still at
		// 150 68.
		string _activated = Game.After(_out, "screen", 5);
		Assert.Contains("gui \"Level 2 done!\"", _activated);
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_activated, "Draggable1"));
	}
}
