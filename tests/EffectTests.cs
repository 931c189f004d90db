/*
 * Drives the game in a separate process through Game.Run. Each test feeds it a script of commands
 * (wait, click, drag, screen, resize, send, hit) and gets back the echoed output. Game.After cuts
 * that output into the lines printed after the nth echo of a command, up to the next command, so
 * each screen listing is checked on its own. Game.Progress writes a temporary preferences file
 * that marks the earlier levels as done, which unlocks the level that Game.ToLevel clicks. Rect
 * reads the drawn rectangle of a GUI texture out of a listing.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The snail's bubbles, the sounds, the screen resize and the effect and demo helpers of level 8.
public class EffectTests
{
	[Fact]
	public void TheFirstObjectLineShowsInAnIdeaBubbleWithItsSoundWhichTheNextMenuStops()
	{
		// level 1 has no timed lines (they start 0.5 s in); the line's chance is 50 in 99, and on the
		// stand-in's seeded draws it shows after a restart
		string _out = Game.Run(Game.ToLevel1 + Game.HudRestart + "\nwait 0.7\n" + Game.PlaceFirst + "\nscreen\n" + Game.HudHelp + "\nscreen\n");
		// The whole run is searched here, so the timed speech line must never appear anywhere in
		// level 1.
		Assert.DoesNotContain("show BubbleTimed", _out);
		Assert.Contains("ShowBubble - What is that thing?", Game.After(_out, Game.PlaceFirst));
		string _bubble = Game.After(_out, "screen");
		Assert.Matches("object IdeaBubble\\(Clone\\) .*\nobject Text .* \"What is that thing\\?\"", _bubble);
		Assert.Contains("sound sounds/bubble", _bubble);
		// The second listing comes after the help button's click, and no new sound line may start
		// in it.
		Assert.DoesNotContain("\nsound ", Game.After(_out, "screen", 2));
	}

	// level 20's two speech lines always pass their roll (relevance 100)
	[Fact]
	public void TheLevelsTimedLineShowsInASpeechBubbleHalfASecondIn()
	{
		// Progress(19) unlocks level 20, and ToLevel(20) clicks column (19 % 6) = 1 and row 19 / 6
		// = 3, which is 422 643. The first listing at 0.43 s is before the 0.5 s mark and the
		// second at 0.53 s is after it.
		string _out = Game.Run(Game.ToLevel(20) + "wait 0.43\nscreen\nwait 0.1\nscreen\n", Game.Progress(19));
		Assert.DoesNotContain("BubbleTimed", Game.After(_out, "wait 0.43"));
		// Group 1 takes the rest of the line, because '.' stops at the newline.
		string _line = Regex.Match(Game.After(_out, "wait 0.1"), "show BubbleTimed - (.+)").Groups[1].Value;
		Assert.Contains(_line, new[] { "I could use a snack.", "Slow and steady, right?" });
		Assert.DoesNotContain("Bubble(Clone)", Game.After(_out, "screen"));
		// Regex.Escape is needed because both lines hold '.' or '?'. The bubble's Text child must
		// carry exactly the line that was shown.
		Assert.Matches("object SpeechBubble\\(Clone\\) .*\nobject Text .* \"" + Regex.Escape(_line) + "\"", Game.After(_out, "screen", 2));
	}

	// x y w h of the first draw of the texture
	private static int[] Rect(string listing, string texture)
	{
		// Multiline lets ^ match at each line start, so the first match is the texture's first
		// draw. The space after the fourth number makes sure that number is whole.
		Match _m = Regex.Match(listing, "^gui " + Regex.Escape(texture) + " (\\d+) (\\d+) (\\d+) (\\d+) ", RegexOptions.Multiline);
		Assert.True(_m.Success, texture + " is not drawn");
		return Enumerable.Range(1, 4).Select(i => int.Parse(_m.Groups[i].Value)).ToArray();
	}

	[Fact]
	public void ResizeLaysOutTheMenusAgainForTheNewScreen()
	{
		// 2048x1536 doubles the 1024x768 screen, and click 1048 822 is the Play button at 524 411
		// doubled.
		string _out = Game.Run("wait 31\nscreen\nresize 2048 1536\nscreen\nclick 1048 822\nwait 1.3\nscreen\n");
		Assert.Contains("Screen resize - 2048x1536", Game.After(_out, "resize 2048 1536"));
		foreach (string _t in new[] { "bg", "title", "play", "more-games" })
		{
			int[] _before = Rect(Game.After(_out, "screen"), "sprites/main_menu/" + _t), _after = Rect(Game.After(_out, "screen", 2), "sprites/main_menu/" + _t);
			for (int i = 0; i < 4; i++)
				Assert.InRange(_after[i], 2 * _before[i] - 1, 2 * _before[i] + 1);
		}
		// the doubled Play button was clicked
		string _select = Game.After(_out, "screen", 3);
		Assert.Equal(new[] { 0, 0, 2048, 1536 }, Rect(_select, "sprites/level_selection/level-selection-bg"));
		Assert.Equal(new[] { 1742, 1395, 281, 121 }, Rect(_select, "sprites/level_selection/menu"));
	}

	// The level's camera fits the game's 2048x1536 world into the screen, at 800x600 and after the
	// game's own resize in the level, which gives it the scale of the game's 2048x1536 layout.
	[Fact]
	public void TheLevelsWorldFitsTheScreenAndFollowsTheGamesResize()
	{
		// On an 800x600 screen every point is 800/1024 = 0.78125 of its 1024 value. Play at 524
		// 411 becomes 409 321, Level1 at 341 198 becomes 266 155, and the first object's home at
		// 150 68 becomes 117 53. After the resize to 1280x960 the factor is 1.25, so the second
		// object's home becomes 188 85.
		string _out = Game.Run("wait 31\nclick 409 321\nwait 1.3\nclick 266 155\nwait 1\nscreen\ndrag 117 53 400 300\nresize 1280 960\nscreen\ndrag 188 85 640 600\nwait 2.5\nscreen\nresize 800 600\nscreen\n",
			args: new[] { "800x600" });
		string _fitted = Game.After(_out, "screen");
		Assert.Equal(new[] { 117, 53 }, Shown.Object(_fitted, "Draggable1"));
		Assert.Equal(new[] { 400, 405 }, Shown.Object(_fitted, "Snail"));
		string _resized = Game.After(_out, "screen", 2);
		// Moving from 800x600 to 1280x960 scales by 1.6, so the object dropped at 400 300 shows at
		// 640 480 and the snail's 400 405 becomes 640 648.
		Assert.Equal(new[] { 640, 480 }, Shown.Object(_resized, "Draggable1"));
		Assert.Equal(new[] { 188, 85 }, Shown.Object(_resized, "Draggable2"));
		Assert.Equal(new[] { 640, 648 }, Shown.Object(_resized, "Snail"));
		string _end = Game.After(_out, "screen", 3);
		Assert.Equal(new[] { 640, 600 }, Shown.Object(_end, "Draggable2"));
		Assert.Contains("gui \"Level 1 done!\"", _end);
		// Resizing back to 800x600 puts the snail where it was before the game's resize.
		Assert.Equal(new[] { 400, 405 }, Shown.Object(Game.After(_out, "screen", 4), "Snail"));
	}

	[Fact]
	public void DustGoesWithItsCloudTheObjectLimitShowsItsAxesTheSpinnerAndWindmillTurnAndTheReloaderReloadsTheLevel()
	{
		string _out = Game.Run(Game.ToLevel(8) + "screen\nsend Spinner SpinLeft\nwait 0.02\nsend Spinner StopSpinning\nscreen\nwait 0.5\n" + Game.PlaceFirst
			+ "\nscreen\nsend Reloader Reload\nwait 0.02\nscreen\n", Game.Progress(7));
		string _start = Game.After(_out, "screen");
		Assert.Contains("object Dust 400 668 ", _start);
		Assert.Contains("object Spinner 950 268 alpha 1\n", _start);
		Assert.Matches("object Windmill 950 168 alpha 1 turned \\d+", _start);
		string _spun = Regex.Match(Game.After(_out, "screen", 2), "object Spinner 950 268 alpha 1 turned (\\d+)").Groups[1].Value;
		// The spinner turns for only the 0.02 s between SpinLeft and StopSpinning. The same angle
		// in the later listing shows that it stays stopped.
		Assert.InRange(int.Parse(_spun), 80, 100);
		Assert.Contains("object Spinner 950 268 alpha 1 turned " + _spun + "\n", Game.After(_out, "screen", 3));
		// The six gizmo lines all start at the same point. They pair y with green, z with blue and
		// x with red, each at full and at half brightness.
		foreach (string _g in new[] { "(1024.0, 1238.0, 0.0) RGBA(0.000, 1.000, 0.000", "(1024.0, 1237.0, 0.0) RGBA(0.000, 0.500, 0.000", "(1024.0, 1236.0, 2.0) RGBA(0.000, 0.000, 1.000",
			"(1024.0, 1236.0, 1.0) RGBA(0.000, 0.000, 0.500", "(1026.0, 1236.0, 0.0) RGBA(1.000, 0.000, 0.000", "(1025.0, 1236.0, 0.0) RGBA(0.500, 0.000, 0.000" })
			Assert.Contains("gizmo (1024.0, 1236.0, 0.0) " + _g, _start);
		string _placed = Game.After(_out, "screen", 3);
		// Placing the first object removes the dust and leaves the object at its drop point, 300
		// 400.
		Assert.DoesNotContain("object Dust ", _placed);
		Assert.Contains("object Draggable1 300 400 ", _placed);
		// After the reload the dust is back and the object is at its home, 150 68.
		string _reloaded = Game.After(_out, "screen", 4);
		Assert.Contains("object Dust 400 668 ", _reloaded);
		Assert.Contains("object Draggable1 150 68 ", _reloaded);
	}

	[Fact]
	public void TheRockSoundsWhenHitFastAlsoAfterTheLevelIsReloaded()
	{
		string _out = Game.Run(Game.ToLevel(8) + "hit Rock Snail 3\nscreen\nhit Rock Snail 5\nscreen\nsend Reloader Reload\nwait 1\nhit Rock Snail 5\nscreen\n", Game.Progress(7));
		// The hit at 3 stays silent and the hit at 5 plays the deadly-object sound.
		Assert.DoesNotContain("sound sounds/deadly_object", Game.After(_out, "screen"));
		Assert.Contains("sound sounds/deadly_object", Game.After(_out, "screen", 2));
		// The rock must still sound after the reload, with no exception printed anywhere in the
		// run.
		Assert.DoesNotContain("Exception", _out);
		Assert.Contains("sound sounds/deadly_object", Game.After(_out, "screen", 3));
	}
}
