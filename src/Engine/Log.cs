/*
 * Writes info messages to standard output with a LOG| prefix.
 */
namespace Engine;

public static class Log
{
    public static void Info(string message) => Console.WriteLine("LOG|" + message);
}
