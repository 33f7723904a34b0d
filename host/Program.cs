// Starts the game as Unity would: registers scenes "0" and "1", loads "0", then runs the typed
// commands from the script file given, else from standard input.
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	static class Program
	{
		static int Main(string[] args)
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Scenes.Register();
			EngineLoop.LoadScene("0");
			using TextReader input = args.Length > 0 ? File.OpenText(args[0]) : System.Console.In;
			return Commands.Run(input, args.Length > 0 || System.Console.IsInputRedirected);
		}
	}
}
