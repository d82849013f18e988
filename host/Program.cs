// Starts the game in the host and reads commands, one a line, from standard input or the file
// named on the command line.
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		var host = new GameHost();
		host.Start();
		string line;
		while ((line = input.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.WriteLine("> " + line);
			Console.Write(host.Run(line));
		}
	}
}
