using System;

// The player: starts the game and passes each typed line on, printing what it made the game print.
public static class Program
{
	public static int Main(string[] args)
	{
		try
		{
			Console.Write(Game.Start(args));
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException)
		{
			Console.Error.WriteLine(e.Message);
			return 2;
		}
		if (!Console.IsInputRedirected) Console.WriteLine("Commands: " + Game.Commands);
		string line;
		while (!Game.Quitting && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
			Console.Write(Game.Run(line));
		}
		Game.Stop();
		return 0;
	}
}
