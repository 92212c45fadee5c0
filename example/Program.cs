// Entry point of the console host: commands on stdin, one per line; the printout on stdout.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		TextWriter stdout = Console.Out;
		// Debug.Log writes to the console; the host prints those lines itself, in order with the rest.
		Console.SetOut(TextWriter.Null);
		Host host = new Host(args);
		stdout.Write(host.Output);
		string line;
		while (!host.Done && (line = Console.In.ReadLine()) != null)
		{
			host.Execute(line);
			stdout.Write(host.Output);
			stdout.Flush();
		}
		return 0;
	}
}
