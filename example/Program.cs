// The start: plays the host's part and reads commands, one a line, from standard input or from the file named as its argument.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try { Host.Run(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
            {
                Console.WriteLine("[Host] " + e.Message);
            }
        }
        return 0;
    }
}
