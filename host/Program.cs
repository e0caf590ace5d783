// Stand-in for the Unity player (not part of the game): `dotnet run --project host` starts the game and
// reads commands from standard input, one a line (GameHost.Commands); the end of the input quits.
// Command-line arguments are left to the game (General reads "debug" from them).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Boot();
        string line;
        while (!GameHost.Ended && (line = Console.In.ReadLine()) != null)
            GameHost.Run(line);
        GameHost.Quit();
        Console.Out.Flush();
        return 0;
    }
}
