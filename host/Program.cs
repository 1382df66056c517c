// The start: `dotnet run --project host [-- SCENE]` boots SCENE (default "Boot") and reads typed commands until quit.
using System;
using System.IO;

static class Program
{
	static void Main(string[] args)
	{
		string save = Environment.GetEnvironmentVariable("TENNIS_SAVE");
		save = Path.GetFullPath(string.IsNullOrEmpty(save) ? Path.Combine("save", "prefs.txt") : save);
		Directory.CreateDirectory(Path.GetDirectoryName(save));
		Console.WriteLine("save: " + save);
		var runner = new Runner(save, Console.Out, Environment.TickCount);
		runner.Start(args.Length > 0 ? args[0] : null);
		runner.RunLines(Console.In);
	}
}
