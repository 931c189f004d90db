/*
 * Runs the game against Game.Server, a proxy that serves a config file and records what it is
 * sent, and checks what that config drives: the trailer with its countdown and link, the big and
 * small ads and their clicks, and host blocking from ignoreWebs or a built-in list. It also checks
 * the stats and analytics lines the server records. One level 1 run is made lazily and shared by
 * two tests, one reading the game output and the other the server's Lines. OfflineAtFirst is a
 * separate proxy that fails only the first stats request, so records queued then must still be
 * sent later.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The config, the trailer and the ads from the server stand-in, and the stats and analytics sent to it.
public class NetworkTests
{
	/// <summary>
	/// These are draw-line prefixes for the full-screen trailer image and the two ad images. Tests
	/// append the expected x, y, width and height.
	/// </summary>
	private const string Trailer = "gui http://config.example/img/trailer.png 0 0 1024 768 ", BigAd = "gui http://config.example/img/ads_normal.png ",
		SmallAd = "gui http://config.example/img/ads_min.png ";

	// With the server the trailer shows for 10 s before the main menu.
	private const string ToLevel1 = "wait 11\n" + Game.Play + "\nwait 1.3\n" + Game.Level1 + "\nwait 1\n";

	[Fact]
	public void TheConfigBringsTheTrailerWithItsCountdownAndLinkThenTheMainMenuWithItsBigAdAndMoreGames()
	{
		using (Game.Server _server = new Game.Server())
		{
			// Dumps are taken at 1, 7, 9.8 and 10.2 s: the trailer's countdown reads 4s, 1s and
			// 0s, and then the main menu replaces it. The click at 500 300 lands on the trailer,
			// and the last two clicks hit the big ad and the more-games button.
			string _out = Game.Run("wait 1\nscreen\nclick 500 300\nwait 6\nscreen\nwait 2.8\nscreen\nwait 0.4\nscreen\nclick 512 630\nclick 524 498\n", proxy: _server.Proxy);
			Assert.Contains("http://more-games.example/trailer - http://config.example/img/trailer.png", _out);
			string _trailer = Game.After(_out, "screen");
			Assert.Contains(Trailer, _trailer);
			Assert.Contains("gui \"4s\"", _trailer);
			Assert.DoesNotContain("main_menu", _trailer);
			// Game.After returns the output up to the next command, so each click must open
			// exactly one URL and log nothing else.
			Assert.Equal("OpenURL: http://more-games.example/trailer\n", Game.After(_out, "click 500 300"));
			Assert.Contains("gui \"1s\"", Game.After(_out, "screen", 2));
			Assert.Contains("gui \"0s\"", Game.After(_out, "screen", 3));
			string _menu = Game.After(_out, "screen", 4);
			Assert.DoesNotContain(Trailer, _menu);
			Assert.Contains("gui sprites/main_menu/play ", _menu);
			// The big ad spans x 437 to 587 and y 618 to 643, so the click at 512 630 falls inside
			// it.
			Assert.Contains(BigAd + "437 618 150 25 ", _menu);
			Assert.Equal("OpenURL: http://more-games.example/ads_normal\n", Game.After(_out, "click 512 630"));
			Assert.Equal("OpenURL: http://more-games.example/\n", Game.After(_out, "click 524 498"));
		}
	}

	[Fact]
	public void WithoutItsKeysTheTrailerIsSkippedAndAnAdNeedsItsLinkAndAChanceAboveZero()
	{
		string _config = Path.GetTempFileName();
		// The config has no ads_preupload keys, so the trailer is refused. The big ad's chance is
		// 0 and the small ad has no link key, so neither ad may show. The final empty element
		// leaves a trailing newline.
		File.WriteAllText(_config, string.Join("\n", "\"ignoreWebs\":\"http://blocked-portal.example\"", "\"url_more\":\"http://more-games.example/\"",
			"\"ads_min\":\"http://config.example/img/ads_min.png\"", "\"ads_min_rand\":\"10\"",
			"\"ads_normal\":\"http://config.example/img/ads_normal.png\"", "\"ads_normal_rand\":\"0\"", "\"ads_normal_url\":\"http://more-games.example/ads_normal\"", ""));
		using (Game.Server _server = new Game.Server(_config))
		{
			string _out = Game.Run("wait 1\nscreen\n" + Game.Play + "\nwait 1.3\n" + Game.Level1 + "\nwait 1\nscreen\n", proxy: _server.Proxy);
			Assert.Contains("Error, invalid trailer URLs!", _out);
			string _menu = Game.After(_out, "screen");
			Assert.Contains("gui sprites/main_menu/play ", _menu);
			Assert.DoesNotContain("config.example", _menu);
			string _hud = Game.After(_out, "screen", 2);
			Assert.Contains("gui \"Level 1\"", _hud);
			Assert.DoesNotContain("config.example", _hud);
		}
	}

	[Fact]
	public void ARepeatedConfigKeyTakesItsLastValue()
	{
		string _config = Path.GetTempFileName();
		// ads_preupload_url appears twice, and the second value must be used without the duplicate
		// key raising an exception.
		File.WriteAllText(_config, string.Join("\n", "\"ignoreWebs\":\"http://blocked-portal.example\"", "\"ads_preupload\":\"http://config.example/img/trailer.png\"", "\"ads_preupload_url\":\"http://more-games.example/old\"",
			"\"ads_preupload_url\":\"http://more-games.example/trailer\"", ""));
		using (Game.Server _server = new Game.Server(_config))
		{
			string _out = Game.Run("wait 1\nscreen\n", proxy: _server.Proxy);
			Assert.DoesNotContain("Exception", _out);
			Assert.Contains("http://more-games.example/trailer - http://config.example/img/trailer.png", _out);
			Assert.Contains(Trailer, Game.After(_out, "screen"));
		}
	}

	[Fact]
	public void OnAPageOfAnIgnoredHostNeitherTheTrailerNorAnyAdIsShown()
	{
		using (Game.Server _server = new Game.Server())
		{
			// The second argument is the page the game runs on, and its host being blocked must
			// suppress the trailer and every ad.
			string _out = Game.Run("wait 1\nscreen\n" + Game.Play + "\nwait 1.3\n" + Game.Level1 + "\nwait 1\nscreen\n" + Game.PlaceBoth + "wait 2.5\nscreen\n",
				proxy: _server.Proxy, args: new[] { "1024x768", "http://blocked-portal.example/game" });
			Assert.Contains("Ad was blocked by host http://blocked-portal.example", _out);
			Assert.DoesNotContain("trailer.png", _out);
			Assert.Contains("gui sprites/main_menu/play ", Game.After(_out, "screen"));
			Assert.Contains("gui \"Level 1\"", Game.After(_out, "screen", 2));
			Assert.Contains("gui \"Level 1 done!\"", Game.After(_out, "screen", 3));
			// The menu, HUD and end dialog dumps are joined so that one check covers all three.
			Assert.DoesNotContain("config.example", string.Concat(Enumerable.Range(1, 3).Select(i => Game.After(_out, "screen", i))));
		}
	}

	// Level 1 with the server: its HUD ad clicked, a restart, the star taken, the end dialog's ad clicked, quit.
	private static readonly Lazy<Tuple<string, string[]>> _level1 = new Lazy<Tuple<string, string[]>>(() =>
	{
		using (Game.Server _server = new Game.Server())
		{
			// The script waits out the trailer, enters level 1 and dumps it. It then clicks the
			// HUD's small ad, restarts, takes the star, wins, dumps the end dialog, clicks its ad
			// and quits so the session end is sent.
			string _out = Game.Run(ToLevel1 + "wait 2\nscreen\nclick 477 705\n" + Game.HudRestart + "\nwait 1\ntouch Star Snail\n" + Game.PlaceBoth + "wait 2.5\nscreen\nclick 512 580\nquit\n",
				proxy: _server.Proxy);
			// Lines is read before the using block disposes the server.
			return Tuple.Create(_out, _server.Lines);
		}
	});

	[Fact]
	public void TheSmallAdsShowInTheHudAndTheEndDialogAndOpenTheirLink()
	{
		string _out = _level1.Value.Item1;
		// The HUD ad spans x 402 to 552 and y 693 to 718, which contains the click at 477 705. The
		// dialog's ad at 437 568 likewise contains 512 580.
		Assert.Contains(SmallAd + "402 693 150 25 ", Game.After(_out, "screen"));
		Assert.Equal("OpenURL: http://more-games.example/ads_min\n", Game.After(_out, "click 477 705"));
		Assert.Contains(SmallAd + "437 568 150 25 ", Game.After(_out, "screen", 2));
		Assert.Equal("OpenURL: http://more-games.example/ads_min\n", Game.After(_out, "click 512 580"));
	}

	[Fact]
	public void TheLevelEndSendsTheQueuedRecordsAndTheRestartLevelEndAndQuitSendTheirEvents()
	{
		string[] _lines = _level1.Value.Item2;
		Assert.Contains("Track info sent!", _level1.Value.Item1);
		// There must be exactly one stats line. Its JSON userhash is the device id, and datahash
		// must be the lowercase hex MD5 of that id followed by the salt string.
		string _stats = Assert.Single(_lines, l => l.StartsWith("stats: "));
		string _device = System.Text.Json.JsonDocument.Parse(_stats.Substring(7)).RootElement.GetProperty("userhash").GetString();
		string _hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(_device + "SALT_PLACEHOLDER"))).ToLowerInvariant();
		Assert.StartsWith("stats: {\"app\":\"APP_ID_PLACEHOLDER\",\"datahash\":\"" + _hash + "\",", _stats);
		Assert.Contains(",\"maxlevel\":2,", _stats);
		// the restart's record, then the level's: reloads, the star taken, in time
		Assert.Matches("\\{\"levelID\":1,\"reloads\":1,\"levelStars\":0,\"timeStar\":0\\}.*\\{\"levelID\":2,\"reloads\":1,\"levelStars\":1,\"timeStar\":1\\}\\}\\}$", _stats);

		string _hit = "analytics: v=1&tid=ANALYTICS_ID_PLACEHOLDER&cid=" + _device + "&t=event&";
		string[] _events = _lines.Where(l => l.StartsWith("analytics: ")).ToArray();
		Assert.All(_events, e => Assert.StartsWith(_hit, e));
		string[] _expected = { "ec=Level 1&ea=Pocet pokusu&el=&ev=1", "ec=Level 2&ea=Dokoncen&el=&ev=0", "ec=Level 2&ea=Sebrano hvezd&el=&ev=1",
			"ec=Level 2&ea=Dokonceno vcas&el=&ev=1", "ec=Session&ea=End&el=&ev=0&sc=end" };
		// Every event must carry the device id as cid. After events of category Level 0 are
		// dropped, the rest must match the expected list exactly and in order.
		Assert.Equal(_expected, _events.Select(e => e.Substring(_hit.Length)).Where(e => !e.StartsWith("ec=Level 0&")));
	}

	[Fact]
	public void WithoutTheServerTheRecordsStayQueuedAndTheBuiltInHostListBlocksAds()
	{
		// With no proxy the config download fails, so the host is blocked by the built-in list.
		// Without a config there is no trailer to reject.
		string _out = Game.Run(Game.ToLevel1 + Game.PlaceBoth + "wait 2.5\n", args: new[] { "1024x768", "http://arcade-portal.example/play" });
		Assert.Contains("Error, cannot download NetwConfig!", _out);
		Assert.Contains("Ad was blocked by host http://arcade-portal.example", _out);
		Assert.DoesNotContain("Error, invalid trailer URLs!", _out);
		// At the level end the send finds no connection, so the records stay queued and "Track
		// info sent!" never appears.
		Assert.Contains("Connection not available", Game.After(_out, "wait 2.5"));
		Assert.DoesNotContain("Track info sent!", _out);
	}

	// A proxy that answers the first connection check with 502 Bad Gateway, as for a host that
	// cannot be reached, and every other request with an empty 200.
	private sealed class OfflineAtFirst : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which the constructor reads back from
		/// LocalEndpoint to build Proxy.
		/// </summary>
		private TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
		/// <summary>
		/// This counts stats requests and is incremented atomically.
		/// </summary>
		private int _checks;

		public string Proxy { get; private set; }

		public OfflineAtFirst()
		{
			_listener.Start();
			Proxy = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
			// Clients are answered one at a time on a background task. Stop in Dispose makes
			// AcceptTcpClient throw SocketException, which ends the loop.
			Task.Run(() =>
			{
				try
				{
					while (true)
						Answer(_listener.AcceptTcpClient());
				}
				catch (SocketException) { }
			});
		}

		private void Answer(TcpClient _client)
		{
			using (_client)
			using (NetworkStream _stream = _client.GetStream())
			{
				StreamReader _reader = new StreamReader(_stream);
				// The request line is read first, then header lines are skipped up to the blank
				// line. A stream that ends early gives null, which counts as empty.
				string _request = _reader.ReadLine() ?? "";
				while (!string.IsNullOrEmpty(_reader.ReadLine())) { }
				// The && short-circuits, so only stats requests advance the count, and only the
				// first of them gets 502.
				bool _offline = _request.Contains("saveStats.php ") && Interlocked.Increment(ref _checks) == 1;
				// Content-Length 0 with Connection close gives the client an empty body, and the
				// connection closes after each answer.
				_stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + (_offline ? "502 Bad Gateway" : "200 OK") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
			}
		}

		public void Dispose() { _listener.Stop(); }
	}

	[Fact]
	public void RecordsQueuedWhileOfflineAtTheStartAreSentOnceTheConnectionIsBack()
	{
		using (OfflineAtFirst _proxy = new OfflineAtFirst())
		{
			// The first stats request fails, so the send after the level ends must succeed on a
			// later request.
			string _out = Game.Run(Game.ToLevel1 + Game.PlaceBoth + "wait 2.5\n", proxy: _proxy.Proxy);
			Assert.Contains("Track info sent!", Game.After(_out, "wait 2.5"));
		}
	}
}
