/*
 * Runs the game under a Czech locale and checks the language fallback log, the trailer error, and
 * that the main menu play button shows only on the later listing.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void LoadsTheMachinesLanguageOrEnglishThenDrawsTheMainMenuOnceTheTrailerIsSkipped()
	{
		string _out = Game.Run("wait 1\nscreen\nwait 30\nscreen\n", lang: "cs_CZ.UTF-8");
		Assert.Contains("Settting language -lang/cs", _out);
		Assert.Contains("cannot locate language lang/cs, fallback to default EN", _out);
		Assert.DoesNotContain("main_menu", Game.After(_out, "screen"));
		Assert.Contains("Error, invalid trailer URLs!", _out);
		Assert.Contains("gui sprites/main_menu/play 381 376 286 71", Game.After(_out, "screen", 2));
		Assert.DoesNotContain("Exception", _out);
	}
}
