using System;
using System.IO;

// The start: boots the game on the engine stand-in and reads typed commands, one a line,
// from standard input or from the file named by the first argument.
public static class Program
{
    public static int Main(string[] args)
    {
        Shell.Boot();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (!Shell.Execute(line, Console.Out))
                return 0;
        }
        Shell.Execute("quit", Console.Out); // the end of input closes the app, as quit does
        return 0;
    }
}
