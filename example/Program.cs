/*
 * The example host: does the Unity player's part for the game on the engine stand-in. It sets the
 * screen and the page address, registers the scenes and prefabs, loads scene 0 and runs frames,
 * taking the player's input as lines on standard input (screen pixels, y down from the top):
 *   click X Y | drag X1 Y1 X2 Y2 | key R | wait SECONDS | hit OBJECT OTHER SPEED | touch OBJECT OTHER
 *   move OBJECT X Y | send OBJECT MESSAGE | resize W H | screen | quit
 * Usage: Example [WIDTHxHEIGHT] [PAGE-ADDRESS]
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] _args)
	{
		string[] _size = (_args.Length > 0 ? _args[0] : "1024x768").Split('x');
		Host.SetScreen(int.Parse(_size[0]), int.Parse(_size[1]));
		Host.SetAbsoluteURL(_args.Length > 1 ? _args[1] : "");
		Scenes.Register();
		// Stands for the project's time setting (Unity's Time Manager): the game runs at a time scale of 10.
		Time.timeScale = 10;
		Host.Start();

		string _line;
		while ((_line = Console.ReadLine()) != null)
		{
			string[] _w = _line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (_w.Length == 0 || _w[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + _line.Trim());
			if (_w[0] == "quit")
				break;
			try
			{
				Run(_w);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + _line.Trim());
			}
		}
		Host.Quit();
	}

	private static float F(string _s) { return float.Parse(_s, CultureInfo.InvariantCulture); }

	private static void Run(string[] _w)
	{
		string _error = null;
		switch (_w[0])
		{
		case "click":
			Click(F(_w[1]), F(_w[2]));
			break;
		case "drag":
			Host.MoveMouse(F(_w[1]), F(_w[2]));
			Host.Frame();
			Host.PressMouse();
			Host.Frame();
			for (int i = 1; i <= 10; i++)
			{
				Host.MoveMouse(F(_w[1]) + (F(_w[3]) - F(_w[1])) * i / 10, F(_w[2]) + (F(_w[4]) - F(_w[2])) * i / 10);
				Host.Frame();
			}
			Host.ReleaseMouse();
			Host.Frame();
			Host.Frame();
			break;
		case "key":
			KeyCode _key = (KeyCode)Enum.Parse(typeof(KeyCode), _w[1], true);
			Host.PressKey(_key);
			Host.Frame();
			Host.ReleaseKey(_key);
			Host.Frame();
			break;
		case "wait":
			Host.Wait(F(_w[1]));
			break;
		case "hit":
			_error = Host.Collide(_w[1], _w[2], F(_w[3]));
			Host.Frame();
			break;
		case "touch":
			_error = Host.Trigger(_w[1], _w[2]);
			Host.Frame();
			break;
		case "move":
			GameObject _o = Host.Find(_w[1]);
			if (_o == null)
				_error = "no object " + _w[1];
			else
			{
				Vector3 _p = Camera.main.ScreenToWorldPoint(new Vector3(F(_w[2]), Screen.height - F(_w[3]), 0));
				_o.transform.position = new Vector3(_p.x, _p.y, _o.transform.position.z);
			}
			Host.Frame();
			break;
		case "send":
			GameObject _target = Host.Find(_w[1]);
			if (_target == null)
				_error = "no object " + _w[1];
			else
				_target.SendMessage(_w[2]);
			Host.Frame();
			break;
		case "resize":
			Host.SetScreen(int.Parse(_w[1]), int.Parse(_w[2]));
			Host.Frame();
			// the game lays out again in that frame's OnGUI; the camera follows in the next
			Host.Frame();
			break;
		case "screen":
			foreach (string _l in Host.ListScreen())
				Console.WriteLine(_l);
			break;
		default:
			_error = "unknown command " + _w[0];
			break;
		}
		if (_error != null)
			Console.WriteLine("? " + _error);
	}

	// The mouse goes there for a frame, so the buttons see it, then it is pressed and released, and
	// one more frame shows what the click did.
	private static void Click(float _x, float _y)
	{
		Host.MoveMouse(_x, _y);
		Host.Frame();
		Host.PressMouse();
		Host.Frame();
		Host.ReleaseMouse();
		Host.Frame();
		Host.Frame();
	}
}
