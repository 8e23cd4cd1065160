// The start: options, then typed commands from standard input, one a line.
using System;
using System.Globalization;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Defaults apply when an option is absent; the save directory stays relative to the
            // working directory until Session turns it into a full path.
            string save = "save";
            int scene = 0;
            int seed = 0;
            bool dev = false;
            // An option that takes a value reads the next argument through ++i, so the loop skips
            // that value. Any other argument prints the usage line and exits with code 2 before a
            // session exists.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--save":
                        save = args[++i];
                        break;
                    case "--scene":
                        // Invariant culture makes number parsing the same under every machine
                        // locale.
                        scene = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--seed":
                        seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--dev":
                        dev = true;
                        break;
                    default:
                        Console.Error.WriteLine("usage: host [--save DIR] [--scene N] [--seed N] [--dev]");
                        return 2;
                }
            }
            var session = new Session(save, scene, seed, dev);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    session.Execute(line);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.Error.WriteLine("error: " + e.Message);
                }
                // This is checked after each command, so a quit requested while a command runs
                // frames stops input before the next line is read.
                if (UnityEngine.Application.QuitRequested)
                {
                    break;
                }
            }
            // Both end of input and a quit request end here with exit code 0.
            return 0;
        }
    }
}
