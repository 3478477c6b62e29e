using System;
using Xunit.Runner.InProc.SystemConsole;

// The test runner's entry point. It ends with Environment.Exit: when Main returns instead,
// Mono may abort at shutdown while the runner's watchdog thread starts.
static class Program
{
	static void Main(string[] args)
	{
		Environment.Exit(ConsoleRunner.Run(args).GetAwaiter().GetResult());
	}
}
