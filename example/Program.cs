using System;
using System.IO;

namespace Example
{
    // The start: reads one command a line from standard input and prints what happens.
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = new Host(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config"), Console.WriteLine);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                host.Execute(line);
            }
        }
    }
}
