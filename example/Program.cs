using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Plays the host: loads the "Start" scene, runs frames, and takes the user's commands, one a line.
public static class Program
{
	public static void Main(string[] args)
	{
		Configure(args);
		Host.Frame();
		string line;
		// The loop ends on a quit request from the scene, at end of input, or on a line that is
		// "quit" once trimmed.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Run(line.Trim());
	}

	// Options: --data DIR (persistentDataPath), --device ID, --api URL (DownloadRecipes.URL), --offline.
	public static void Configure(string[] args)
	{
		// --data, --device and --api each take the next argument as their value, so one given last
		// throws IndexOutOfRangeException.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data")
				Host.PersistentDataPath = args[++i];
			else if (args[i] == "--device")
				Host.DeviceId = args[++i];
			else if (args[i] == "--api")
				DownloadRecipes.URL = args[++i];
			else if (args[i] == "--offline")
				Host.Offline = true;
		}
		Scenes.Register();
	}

	public static void Run(string command)
	{
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A word that is not a number becomes NaN, so numbers[k] always belongs to words[k + 1];
		// "tap X Y" uses this to tell coordinates from text.
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		switch (words.FirstOrDefault())
		{
			case "wait":
				// Frames until no download is pending (and none starts again for a few frames), at most a minute.
				for (int quiet = 0, frame = 0; quiet < 5 && frame < 1800 && !Host.QuitRequested; frame++)
				{
					Host.Frame();
					// Five frames in a row with nothing pending are needed, so a download started
					// a frame later still counts; the sleep gives pending downloads time.
					quiet = Host.PendingDownloads == 0 ? quiet + 1 : 0;
					if (quiet == 0)
						System.Threading.Thread.Sleep(30);
				}
				break;
			case "frames" when numbers.Length == 1:
				// A NaN count fails the comparison and runs no frames.
				for (int i = 0; i < numbers[0]; i++)
					Host.Frame();
				break;
			case "screen":
				foreach (Drawn element in Host.Drawn)
					Host.Log(element.ToString());
				break;
			case "tap" when words.Length > 1:
				if (words.Length == 3 && !numbers.Contains(float.NaN))
				{
					Swipe(numbers[0], numbers[1], numbers[0], numbers[1]);
					break;
				}
				// Matches text with line breaks written as \n, so a label of several lines can be
				// typed on one; LastOrDefault picks the one drawn last, on top.
				string name = command.Substring(4).Trim();
				Drawn target = Host.Drawn.LastOrDefault(d => (d.text ?? string.Empty).Replace("\n", "\\n") == name || d.texture == name);
				if (target == null)
					Host.Log("nothing shows " + name);
				else
					Swipe(target.rect.x + target.rect.width / 2, target.rect.y + target.rect.height / 2, target.rect.x + target.rect.width / 2, target.rect.y + target.rect.height / 2);
				break;
			case "swipe" when numbers.Length == 4:
				Swipe(numbers[0], numbers[1], numbers[2], numbers[3]);
				break;
			case "type":
				Host.Type(command.Substring(4).Trim());
				Host.Frame();
				break;
			case "key" when words.Length == 2 && Enum.IsDefined(typeof(KeyCode), words[1]):
				Host.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				Host.Frame();
				break;
			default:
				Host.Log("commands: wait, frames N, screen, tap TEXT, tap X Y, swipe X1 Y1 X2 Y2, type TEXT, key Escape, quit");
				break;
		}
	}

	// Presses at the first point, moves to the second in a third of a second and releases there (a tap when they are
	// the same), then draws one more frame, so that the screen shows what the release changed.
	static void Swipe(float x1, float y1, float x2, float y2)
	{
		Host.MouseDown(x1, y1);
		Host.Frame();
		for (int step = 1; step <= 8 && (x1 != x2 || y1 != y2); step++)
		{
			Host.MouseMove(x1 + (x2 - x1) * step / 8, y1 + (y2 - y1) * step / 8);
			Host.Frame();
		}
		Host.MouseUp(x2, y2);
		Host.Frame();
		Host.Frame();
	}
}
