// The short example that does Unity's part: it starts the game at its first scene, runs frames,
// takes typed taps and clicks from standard input, one a line, and prints the screen as text.
//   wait S | tap | hold S | click NAME [N] | quit
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Runner.Start("SceneLogo", typeof(AudioManager).Assembly);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			float Seconds() => words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f;
			switch (words[0])
			{
				case "quit": return;
				case "wait": Runner.Wait(Seconds()); break;
				case "tap": Runner.Tap(); break;
				case "hold": Runner.Tap(null, Seconds()); break;
				case "click":
					if (words.Length < 2 || !Runner.Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1))
						Console.WriteLine("no active object named " + (words.Length > 1 ? words[1] : "(none)"));
					break;
				default: Console.WriteLine("commands: wait S, tap, hold S, click NAME [N], quit"); continue;
			}
			Console.Write(Runner.Screen());
		}
	}
}
