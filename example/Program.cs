using System;

// The start: lays out the scene, then reads one command a line and prints the screen after each.
public static class Start
{
    public static void Main(string[] args)
    {
        Console.WriteLine(Host.Start(args));

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() != "")
                Console.WriteLine(Host.Run(line));
        }
    }
}
