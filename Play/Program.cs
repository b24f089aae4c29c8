// The start program: `dotnet run --project Play [-- SceneName]`, then one command a line on
// standard input (see Host.Execute and README.md).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : null);
        string line;
        while (!PlayerLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Host.Execute(line));
        }
    }
}
