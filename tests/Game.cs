/*
 * Runs the game as the README starts it: the example host in a process of its own (the game keeps
 * its state in statics), fed input lines, with its own saved preferences; and the server stand-in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

public static class Game
{
	// Menu points on the 1024x768 screen, GUI pixels with y down.
	public const string Play = "click 524 411";
	public const string Level1 = "click 341 198";
	public const string LevelSelectMenu = "click 941 728";
	public const string HudStart = "click 799 733";
	public const string HudMenu = "click 949 733";
	public const string HudSound = "click 41 727";
	public const string HudHelp = "click 121 727";
	public const string HudRestart = "click 201 727";
	public const string HelpClose = "click 976 52";
	public const string EndRestart = "click 411 483";
	public const string EndMenu = "click 501 483";
	public const string EndNext = "click 602 482";
	public const string PlaceFirst = "drag 150 68 300 400";
	public const string PlaceSecond = "drag 150 68 600 400";
	public const string PlaceBoth = PlaceFirst + "\n" + PlaceSecond + "\n";

	// The main menu once the trailer has given up on the missing server, then the level select
	// (its buttons wait 1.2 seconds after a menu change).
	public const string ToLevelSelect = "wait 31\n" + Play + "\nwait 1.3\n";
	public const string ToLevel1 = ToLevelSelect + Level1 + "\nwait 1\n";

	// The level's button in the level select, then a frame for its scene.
	public static string ToLevel(int level)
	{
		return ToLevelSelect + "click " + (341 + 81 * ((level - 1) % 6)) + " " + new[] { 198, 368, 478, 643 }[(level - 1) / 6] + "\nwait 0.02\n";
	}

	// Saved progress: the levels before the given one completed with the given stars.
	public static string Progress(int completed, int stars = 1)
	{
		string _levels = string.Concat(Enumerable.Range(0, 25).Select(i => i < completed ? "1," + stars + "\n" : "0,0\n"));
		string _path = Path.GetTempFileName();
		File.WriteAllText(_path, "{\"levels_cfg\":" + System.Text.Json.JsonSerializer.Serialize(_levels) + "}");
		return _path;
	}

	// A proxy address where nothing listens, so every request fails at once: no server.
	public static string NoServer
	{
		get
		{
			TcpListener _l = new TcpListener(IPAddress.Loopback, 0);
			_l.Start();
			int _port = ((IPEndPoint)_l.LocalEndpoint).Port;
			_l.Stop();
			return "http://127.0.0.1:" + _port;
		}
	}

	public static string Run(string input, string prefs = null, string proxy = null, string lang = "en_US.UTF-8", params string[] args)
	{
		ProcessStartInfo _info = Start("Example.dll", args);
		_info.Environment["PLAYERPREFS"] = prefs ?? Path.GetTempFileName() + ".json";
		_info.Environment["LANG"] = lang;
		_info.Environment.Remove("LC_ALL");
		_info.Environment["http_proxy"] = proxy ?? NoServer;
		_info.Environment.Remove("HTTP_PROXY");
		_info.Environment.Remove("no_proxy");
		_info.RedirectStandardInput = true;
		using (Process _p = Process.Start(_info))
		{
			_p.StandardInput.Write(input);
			_p.StandardInput.Close();
			string _out = _p.StandardOutput.ReadToEnd();
			_p.WaitForExit();
			return _out;
		}
	}

	private static ProcessStartInfo Start(string dll, string[] args)
	{
		ProcessStartInfo _info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		_info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
		foreach (string _a in args)
			_info.ArgumentList.Add(_a);
		return _info;
	}

	// The lines that follow the given command's echo, up to the next command.
	public static string After(string output, string command, int occurrence = 1)
	{
		int _at = -1;
		for (int i = 0; i < occurrence; i++)
			_at = output.IndexOf("> " + command + "\n", _at + 1, StringComparison.Ordinal);
		if (_at < 0)
			return "";
		int _start = output.IndexOf('\n', _at) + 1;
		int _end = output.IndexOf("\n> ", _start - 1, StringComparison.Ordinal);
		return _end < 0 ? output.Substring(_start) : output.Substring(_start, _end - _start + 1);
	}

	// The server stand-in on a free loopback port; its printed lines are collected.
	public sealed class Server : IDisposable
	{
		private Process _process;
		private List<string> _lines = new List<string>();

		public string Proxy { get; private set; }

		// config: another config file for the server to serve instead of its config.txt.
		public Server(string config = null)
		{
			_process = Process.Start(Start("Server.dll", config == null ? new string[0] : new[] { "0", config }));
			// all lines asynchronously (a synchronous first read would make BeginOutputReadLine throw)
			System.Threading.Tasks.TaskCompletionSource<string> _first = new System.Threading.Tasks.TaskCompletionSource<string>();
			_process.OutputDataReceived += (s, e) => { if (e.Data != null && !_first.TrySetResult(e.Data)) lock (_lines) _lines.Add(e.Data); };
			_process.BeginOutputReadLine();
			Proxy = "http://" + _first.Task.Result.Substring(_first.Task.Result.LastIndexOf(' ') + 1);
		}

		// Stops the server and reads its output to the end.
		public string[] Lines
		{
			get
			{
				_process.Kill();
				_process.WaitForExit();
				lock (_lines) return _lines.ToArray();
			}
		}

		public void Dispose()
		{
			if (!_process.HasExited)
				_process.Kill();
			_process.Dispose();
		}
	}
}
