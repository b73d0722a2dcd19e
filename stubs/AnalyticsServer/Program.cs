// Runs the analytics backend stand-in: AnalyticsServer [port], 8080 by default; ends when killed.
using System;
using System.Threading;

internal static class Program
{
    private static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new AnalyticsBackend(port, Console.WriteLine).Start();
        Console.WriteLine($"analytics backend stand-in listening on port {port}");
        Thread.Sleep(Timeout.Infinite);
    }
}
