using System;

/// <summary>
/// The program: `dotnet run --project example [-- SCENE]` starts SCENE (default TestGeneratorScene) and reads
/// typed commands from standard input, one a line, until the input ends (see Session for the commands).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Session session = new Session(args.Length > 0 ? args[0] : "TestGeneratorScene");
        Console.Write(session.StartOutput);
        bool echo = Console.IsInputRedirected;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (echo) Console.WriteLine("> " + line);
            Console.Write(session.Run(line));
        }
    }
}
