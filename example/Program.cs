using System;
using System.IO;

/// <summary>
/// The start: dotnet run --project example [-- --data DIR]. Starts the game server's stand-in on
/// 127.0.0.1, builds the scene and reads one command a line from standard input.
/// </summary>
public class program
{
    static void Main(string[] args)
    {
        string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        string data = Path.Combine(home, ".coffeeStand");
        int at = Array.IndexOf(args, "--data");
        if (at >= 0 && at + 1 < args.Length) data = Path.GetFullPath(args[at + 1]);
        Directory.CreateDirectory(data);

        gameServer server = gameServer.Start(Path.Combine(home, ".coffeeStandServer"));
        var game = new host(data, server.url);
        Console.WriteLine(game.Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            foreach (string output in game.Run(line)) Console.WriteLine(output);
        }
        server.Stop();
    }
}
