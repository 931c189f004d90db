/*
 * Drives the game through Game.Run scripts of HUD presses, waits and `screen` dumps, then picks
 * out the n-th dump with Game.After and reads its sprites, countdown text, sounds and object
 * points through Shown. The tests cover muting, the help overlay stopping the countdown, the first
 * drag after the help, restarts that count attempts in the prefs file, and level 3's start button.
 */
using System.IO;
using System.Linq;
using Xunit;

public class HudTests
{
	// The sound button drawn last, which is the one seen.
	private static string SoundButton(string listing)
	{
		// The prefix matches both the enabled and the disabled texture, and the second
		// space-separated field is the texture name. For example, "gui sprites/sound-disabled 10
		// ..." gives "sprites/sound-disabled". Last throws when the listing has no such line.
		return listing.Split('\n').Last(l => l.StartsWith("gui sprites/sound")).Split(' ')[1];
	}

	[Fact]
	public void TheSoundButtonMutesAndUnmutesEverySound()
	{
		// The first HudSound press mutes, so the star touched afterwards is listed as muted in the
		// second dump. The second press unmutes, and the start press plays the fear sound that the
		// third dump must show.
		string _out = Game.Run(Game.ToLevel1 + Game.HudSound + "\nscreen\ntouch Star Snail\nscreen\nwait 0.6\n" + Game.HudSound + "\n" + Game.HudStart + "\nscreen\n");
		Assert.Equal("sprites/sound-disabled", SoundButton(Game.After(_out, "screen")));
		Assert.Contains("sound sounds/star muted\n", Game.After(_out, "screen", 2));
		string _unmuted = Game.After(_out, "screen", 3);
		Assert.Equal("sprites/sound", SoundButton(_unmuted));
		Assert.Contains("sound sounds/fear\n", _unmuted);
		// No sound listed after unmuting may still carry the muted mark.
		Assert.DoesNotContain("muted", _unmuted);
	}

	[Fact]
	public void TheHelpShowsOverTheLevelWithTheCountdownStoppedAndItsCloseReturnsToTheHud()
	{
		// The help stays open through the 3 s wait and a placement attempt, so the third dump must
		// still read the +00:10 seen before it opened.
		string _out = Game.Run(Game.ToLevel1 + "wait 1.2\nscreen\n" + Game.HudHelp + "\nscreen\nwait 3\n" + Game.PlaceFirst + "\n" + Game.HelpClose + "\nscreen\n");
		Assert.Contains("gui \"+00:10\"", Game.After(_out, "screen"));
		string _help = Game.After(_out, "screen", 2);
		Assert.Contains("gui sprites/help/help ", _help);
		Assert.Contains("gui sprites/help/close ", _help);
		Assert.DoesNotContain("timerBG", _help);
		string _hud = Game.After(_out, "screen", 3);
		Assert.DoesNotContain("sprites/help/", _hud);
		Assert.Contains("gui \"+00:10\"", _hud);
		Assert.Contains("gui sprites/start ", _hud);
		// the level's objects are not taken while the help shows
		Assert.DoesNotContain("ShowBubble", _out);
		// Draggable1 still at its start point 150 68 shows that the placement made under the help
		// moved nothing.
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_hud, "Draggable1"));
	}

	// DraggableObjects.WaitForActivate(true) is to skip only the release that closed the help
	[Fact]
	public void TheFirstDragAfterTheHelpClosesIsPlacedAndNotLeftFollowingTheMouse()
	{
		// After the drag places Draggable1 at 300 400, the click at 600 600 must leave it there,
		// which the second dump checks.
		string _out = Game.Run(Game.ToLevel1 + Game.HudHelp + "\nwait 1\n" + Game.HelpClose + "\nwait 1\n" + Game.PlaceFirst + "\nscreen\nclick 600 600\nscreen\n");
		string _placed = Game.After(_out, "screen");
		Assert.Equal(new[] { 300, 400 }, Shown.Object(_placed, "Draggable1"));
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_placed, "Draggable2"));
		Assert.Equal(new[] { 300, 400 }, Shown.Object(Game.After(_out, "screen", 2), "Draggable1"));
	}

	[Fact]
	public void RestartByButtonOrKeyResetsTheLevelAndCountsAnAttemptAndMenuGoesToTheLevelSelect()
	{
		// the wait lets the countdown run before the first restart and the menu's 1.2 s pass
		string _prefs = Path.GetTempFileName() + ".json";
		// There are two resets: the HUD button after half a second of play, then key R after
		// another placement. Each dump must show the level as it starts.
		string _out = Game.Run(Game.ToLevel1 + "wait 1\n" + Game.PlaceFirst + "\nwait 0.5\n" + Game.HudRestart + "\nscreen\nwait 0.3\n" + Game.PlaceFirst
			+ "\nkey R\nwait 0.02\nscreen\n" + Game.HudMenu + "\nscreen\n", _prefs);
		foreach (int i in new[] { 1, 2 })
		{
			string _reset = Game.After(_out, "screen", i);
			Assert.Equal(new[] { 150, 68 }, Shown.Object(_reset, "Draggable1"));
			Assert.Null(Shown.Object(_reset, "Draggable2"));
			Assert.Contains("gui \"+00:12\"", _reset);
		}
		// The two restarts leave the level's attempt count at 2 in the prefs JSON.
		Assert.Contains("\"_level1atts\":2", File.ReadAllText(_prefs));
		Assert.Contains("ShowLevelSelectMenu", Game.After(_out, Game.HudMenu));
		Assert.Contains("level-select-button", Game.After(_out, "screen", 3));
	}

	// level 3: the stones and the storm cloud
	[Fact]
	public void TheStartButtonSetsTheStonesAndTheRainOffWithoutPlacingARestartStopsThemAndTheLevelEnds()
	{
		// Game.Progress(2) opens level 3. Three dumps are taken half a second apart after start,
		// then a restart, then start again with a wait long enough for the level to end.
		string _out = Game.Run(Game.ToLevel(3) + Game.HudStart + "\nscreen\nwait 0.5\nscreen\nwait 0.5\nscreen\n" + Game.HudRestart + "\nwait 1\nscreen\n"
			+ Game.HudStart + "\nwait 2.5\nscreen\n", Game.Progress(2));
		Assert.Contains("manual start falling", _out);
		Assert.Contains("sound sounds/fear\n", Game.After(_out, "screen"));
		string _falling = Game.After(_out, "screen", 2);
		// A stone y past 300 means it has fallen, while Draggable1 unmoved at 150 68 means nothing
		// was placed.
		Assert.True(Shown.Object(_falling, "DeadlyStone")[1] > 300, _falling);
		Assert.Equal(new[] { 150, 68 }, Shown.Object(_falling, "Draggable1"));
		Assert.True(Shown.Object(_falling, "StormCloud")[0] > 100, _falling);
		Assert.Contains("object DeadlyObjectDrop0(Clone) ", Game.After(_out, "screen", 3));
		string _waiting = Game.After(_out, "screen", 4);
		// The restart puts the cloud back at 100 118 and removes every drop it rained.
		Assert.Contains("object StormCloud 100 118 ", _waiting);
		Assert.DoesNotContain("object DeadlyObjectDrop", _waiting);
		Assert.Contains("gui \"Level 3 done!\"", Game.After(_out, "screen", 5));
	}
}
