// Starts the game at scene 0 and plays the typed commands, one a line, until the input ends or the game quits.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = null;
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs") prefs = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
        }
        var runner = new Runner(seed, prefs);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!runner.Execute(line)) break;
        }
        return 0;
    }
}
