using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Reads what a `screen` listing shows.
static class Shown
{
	// The screen point of the named object, or null where it is not shown.
	public static int[] Object(string listing, string name)
	{
		Match _m = Regex.Match(listing, "^object " + Regex.Escape(name) + " (-?\\d+) (-?\\d+) alpha", RegexOptions.Multiline);
		return _m.Success ? new[] { int.Parse(_m.Groups[1].Value), int.Parse(_m.Groups[2].Value) } : null;
	}

	// The first draw of the texture as "x y uv", e.g. "460 334 0 0" (uv 0 0: a star earned, 0 0.5: not).
	public static string Gui(string listing, string texture)
	{
		Match _m = Regex.Match(listing, "^gui " + Regex.Escape(texture) + " (-?\\d+ -?\\d+) \\d+ \\d+ uv (\\S+ \\S+) ", RegexOptions.Multiline);
		return _m.Success ? _m.Groups[1].Value + " " + _m.Groups[2].Value : null;
	}

	// The level select's buttons in order, as "alpha A stars S": the button's alpha (1 open, 0.5 locked)
	// and a * for each of its stars drawn earned.
	public static List<string> Levels(string listing)
	{
		List<string> _levels = new List<string>();
		foreach (string _line in listing.Split('\n'))
			if (_line.StartsWith("gui sprites/level_selection/level-select-button "))
				_levels.Add("alpha " + _line.Substring(_line.LastIndexOf(' ') + 1) + " stars ");
			else if (_line.StartsWith("gui sprites/level_selection/star ") && _line.Contains(" uv 0 0 "))
				_levels[_levels.Count - 1] += "*";
		return _levels;
	}
}

public class MenuTests
{
	[Fact]
	public void TheLevelSelectOpensTheSavedLevelsWithTheirStarsIgnoresALockedLevelAndItsMenuButtonGoesBack()
	{
		string _out = Game.Run(Game.ToLevelSelect + "screen\nclick 584 198\nscreen\n" + Game.LevelSelectMenu + "\nscreen\n", Game.Progress(2, 2));
		List<string> _levels = Shown.Levels(Game.After(_out, "screen"));
		Assert.Equal(24, _levels.Count);
		Assert.Equal(new[] { "alpha 1 stars **", "alpha 1 stars **", "alpha 1 stars " }, _levels.Take(3));
		Assert.All(_levels.Skip(3), l => Assert.Equal("alpha 0.5 stars ", l));
		// level 4 is locked: its click neither loads it nor leaves the level select
		Assert.DoesNotContain("switch to level", _out);
		Assert.Contains("level-select-button", Game.After(_out, "screen", 2));
		string _menu = Game.After(_out, "screen", 3);
		Assert.Contains("gui sprites/main_menu/play ", _menu);
		Assert.DoesNotContain("level_selection", _menu);
	}

	[Fact]
	public void PickingALevelGoesToItsHudWhoseCountdownRunsAtATenthOfGameTimeAndThenBelowZero()
	{
		string _out = Game.Run(Game.ToLevelSelect + Game.Level1 + "\nscreen\nwait 6\nscreen\nwait 8\nscreen\n");
		// the loading dialog lasts less than a frame (the level loads at the end of the click's frame)
		Assert.Contains("switch to level 1", Game.After(_out, Game.Level1));
		string _hud = Game.After(_out, "screen");
		Assert.DoesNotContain("level_selection", _hud);
		Assert.Contains("gui \"Level 1\"", _hud);
		Assert.Contains("gui \"+00:12\"", _hud);
		Assert.Contains("object Snail ", _hud);
		Assert.Contains("gui \"+00:06\"", Game.After(_out, "screen", 2));
		Assert.Contains("gui \"-00:02\"", Game.After(_out, "screen", 3));
	}
}
