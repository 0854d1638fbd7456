global using Show = System.Collections.Generic.Dictionary<string, (float x, float y, string image)>;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

// Runs the example as a fresh process with a command script, and reads what it prints.
static class Game
{
    public static string[] Run(string commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "Example.dll") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process process = Process.Start(start);
        process.StandardInput.Write(commands);
        // Closing stdin ends the command loop, so the process exits and ReadToEnd returns.
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Empty entries are dropped, so a trailing newline adds no line.
        return output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    // Each show begins with the backspace button, which never leaves the view: a sprite's name gives (x, y, image).
    public static List<Show> Shows(string[] lines)
    {
        List<Show> shows = new List<Show>();
        // Only sprite lines have four words, so "open …" and "quit" lines are skipped.
        foreach (string[] word in lines.Select(line => line.Split(' ')).Where(word => word.Length == 4))
        {
            if (word[0] == "backspace") shows.Add(new Show());
            shows[^1][word[0]] = (float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture), word[3]);
        }
        return shows;
    }

    public static int Score(Show show)
    {
        // Each image's first character is dropped and c2 gives the hundreds: images ending in 1, 2
        // and 3 for c2, c1 and c0 give 123.
        return int.Parse(show["c2"].image.Substring(1) + show["c1"].image.Substring(1) + show["c0"].image.Substring(1));
    }

    public static IEnumerable<(float x, float y, string image)> Balls(Show show)
    {
        return show.Where(s => s.Key.StartsWith("ball")).Select(s => s.Value);
    }

    public static int Blocks(Show show)
    {
        return show.Keys.Count(name => name.StartsWith("block"));
    }
}
