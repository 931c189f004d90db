using System.Text.RegularExpressions;
using Xunit;

// The level parts of Scenes.cs: level n has part (n-1)%8; Game.Progress(n-1) opens level n.
public class LevelPartTests
{

	private static int X(string output, int screen, string name)
	{
		return Shown.Object(Game.After(output, "screen", screen), name)[0];
	}

	[Fact]
	public void TheStarIsTakenOnceBySnailNotByAStoneWithItsSoundAndLineAndCountsForTheStarsStar()
	{
		string _out = Game.Run(Game.ToLevel1 + "touch Star DeadlyStone\nscreen\ntouch Star Snail\nscreen\ntouch Star Snail\n" + Game.PlaceBoth + "wait 2.5\nscreen\n");
		Assert.Contains("object Star 700 318 alpha 1", Game.After(_out, "screen"));
		Assert.DoesNotContain("sound sounds/star", Game.After(_out, "screen"));
		string _taken = Game.After(_out, "screen", 2);
		Assert.Contains("object Star 700 318 alpha 0", _taken);
		Assert.Contains("sound sounds/star", _taken);
		string _line = Regex.Match(Game.After(_out, "touch Star Snail"), "ShowBubble - (.+)").Groups[1].Value;
		Assert.Contains(_line, new[] { "A star, yay!", "Shiny!" });
		Assert.Matches("object Text .*\"" + Regex.Escape(_line) + "\"", _taken);
		// a second count would not match the level's one star
		Assert.Equal("580 334 0 0", Shown.Gui(Game.After(_out, "screen", 3), "sprites/end_dialog/star-star"));
	}

	[Fact]
	public void APlacedBombHitHardEnoughExplodesAfterItsDelayFadingOutAndStopsColliding()
	{
		string _out = Game.Run(Game.ToLevel(4) + Game.PlaceBoth + "screen\ndrag 150 68 450 300\nhit DraggableBomb DeadlyStone 0.4\nwait 0.7\nscreen\n"
			+ "hit DraggableBomb DeadlyStone 1\nwait 0.54\nscreen\nwait 0.04\nscreen\nwait 0.04\nscreen\nwait 0.1\nscreen\nhit DraggableBomb DeadlyStone 1\n", Game.Progress(3));
		// the explosion that the bomb loaded while hidden shows with it, never played
		Assert.Contains("object DraggableBomb 150 68 alpha 1", Game.After(_out, "screen"));
		Assert.Contains("object Explosion 0 ", Game.After(_out, "screen"));
		string _soft = Game.After(_out, "screen", 2);
		Assert.Contains("object DraggableBomb 450 300 alpha 1", _soft);
		Assert.DoesNotContain("sound sounds/explosion", _soft);
		string _waiting = Game.After(_out, "screen", 3);
		Assert.Contains("object DraggableBomb 450 300 alpha 1", _waiting);
		Assert.DoesNotContain("sound sounds/explosion", _waiting);
		// one not alive is put away; the one of the hit shows (its helpers play it a frame later)
		Assert.DoesNotContain("object Explosion 0", _soft);
		Assert.Contains("object Explosion 1 450 300 ", _waiting);
		string _burst = Game.After(_out, "screen", 4);
		Assert.Matches("object DraggableBomb 450 300 alpha 0\\.[89]", _burst);
		Assert.Contains("sound sounds/explosion", _burst);
		Assert.Matches("object DraggableBomb 450 300 alpha 0\\.[345]", Game.After(_out, "screen", 5));
		Assert.Contains("object DraggableBomb 450 300 alpha 0\n", Game.After(_out, "screen", 6));
		Assert.Contains("? no enabled collider on DraggableBomb", Game.After(_out, "hit DraggableBomb DeadlyStone 1", 2));

		// the bomb of the level loaded again collides with the stones as the first did
		_out = Game.Run(Game.ToLevel(4) + Game.HudMenu + "\nwait 1.3\nclick 584 198\nwait 0.02\n" + Game.PlaceBoth + "drag 150 68 450 300\nhit DraggableBomb DeadlyStone 1\nwait 0.6\nscreen\n",
			Game.Progress(3));
		Assert.DoesNotContain("ignore each other", _out);
		Assert.Contains("sound sounds/explosion", Game.After(_out, "screen"));
	}

	[Fact]
	public void TheSiphonBottleTouchedOnItsHeadHissesThenPushesItselfAfterAboutThreeTenthsOfASecond()
	{
		string _out = Game.Run(Game.ToLevel(5) + "wait 1\nscreen\ntouch Head Snail\nscreen\nwait 0.26\nscreen\nwait 0.1\nscreen\nwait 0.5\nscreen\n"
			+ "wait 1\ntouch Head Snail\nwait 0.1\nscreen\n", Game.Progress(4));
		Assert.Equal(800, X(_out, 1, "SiphonBottle"));
		Assert.Contains("sound sounds/siphon", Game.After(_out, "screen", 2));
		Assert.Equal(800, X(_out, 3, "SiphonBottle"));
		Assert.InRange(X(_out, 4, "SiphonBottle"), 700, 799);
		Assert.True(X(_out, 5, "SiphonBottle") < X(_out, 4, "SiphonBottle") - 100);
		// touched again once it has exploded, it stays spent
		Assert.DoesNotContain("sound sounds/siphon", Game.After(_out, "screen", 6));
	}

	[Fact]
	public void ThePlatformGoesAHundredPixelsEachWayAndTurnsBackWhenHit()
	{
		string _out = Game.Run(Game.ToLevel(6) + "wait 0.06\nscreen\nwait 0.36\nscreen\nhit Platform Snail 1\nwait 0.02\nscreen\n", Game.Progress(5));
		// a world unit (half a pixel) a physics step, ten a frame: to the right from 512, back from 612, then right again after the hit
		Assert.InRange(X(_out, 1, "Platform"), 534, 540);
		Assert.InRange(X(_out, 2, "Platform"), 594, 600);
		Assert.InRange(X(_out, 3, "Platform") - X(_out, 2, "Platform"), 8, 12);
	}

	[Fact]
	public void HitFoodSpreadsItsSmellAndPullsTheSnailWhoSaysSo()
	{
		// the line's chance is 50 in 99; on the stand-in's seeded draws it shows after this restart
		string _out = Game.Run(Game.ToLevel(7) + "wait 0.5\n" + Game.HudRestart + "\nwait 0.5\nscreen\nhit Food DeadlyStone 0\nwait 0.1\nscreen\nwait 0.3\nscreen\n", Game.Progress(6));
		Assert.Equal(512, X(_out, 1, "Snail"));
		Assert.Equal(700, X(_out, 1, "Smell0"));
		Assert.Equal(700, X(_out, 1, "Smell1"));
		Assert.Contains("ShowBubble - Mmm, I smell food.", _out);
		string _smelling = Game.After(_out, "screen", 2);
		Assert.True(X(_out, 2, "Smell0") < 700 && X(_out, 2, "Smell1") > 700);
		Assert.Contains("\"Mmm, I smell food.\"", _smelling);
		Assert.InRange(X(_out, 2, "Snail"), 513, 560);
		Assert.InRange(X(_out, 3, "Snail"), 600, 690);
	}

	[Fact]
	public void TheStormCloudRainsOnceAllIsPlacedAndResetsTheLevelWhenItLeavesTheScreen()
	{
		// the level's stones end it before the cloud (150 px/s after 0.4 s) could cross 1024 px, so it is moved near the edge
		string _out = Game.Run(Game.ToLevel(3) + Game.PlaceFirst + "\nwait 1\nscreen\n" + Game.PlaceSecond + "\nwait 0.1\nscreen\nwait 0.7\nscreen\n"
			+ "move StormCloud 1090 118\nwait 0.1\nscreen\nwait 0.2\nscreen\n", Game.Progress(2));
		Assert.DoesNotContain("object DeadlyObject Drop", Game.After(_out, "screen"));
		Assert.Contains("object DeadlyObjectDrop0 60 ", Game.After(_out, "screen", 2));
		Assert.DoesNotContain("Drop 0(Clone)", Game.After(_out, "screen", 2));
		string _raining = Game.After(_out, "screen", 3);
		Assert.InRange(X(_out, 3, "StormCloud"), 140, 190);
		Assert.Contains("object DeadlyObjectDrop2(Clone) ", _raining);
		Assert.DoesNotContain("Reset Storm Cloud", Game.After(_out, "wait 0.1", 2));
		Assert.Contains("Reset Storm Cloud", Game.After(_out, "wait 0.2"));
		string _reset = Game.After(_out, "screen", 5);
		Assert.Contains("object StormCloud 100 118 ", _reset);
		Assert.Contains("object Draggable1 150 68 ", _reset);
		Assert.DoesNotContain("object DeadlyObject Drop", _reset);

		// the cloud of the level loaded again rains its own drops
		_out = Game.Run(Game.ToLevel(3) + Game.HudMenu + "\nwait 1.3\nclick 503 198\nwait 0.02\n" + Game.PlaceBoth + "wait 0.8\nscreen\n", Game.Progress(2));
		Assert.DoesNotContain("Exception", _out);
		Assert.Contains("object DeadlyObjectDrop2(Clone) ", Game.After(_out, "screen"));
	}
}
