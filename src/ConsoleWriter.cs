/*
 * Prints text to the console after a given count of spaces; the coloured overloads all go through
 * WriteLine(text, indent), and WriteError prints red with no indent.
 */
using System;

namespace SWEdit
{
    /// <summary>
    /// Writes indented, optionally coloured text to the console; indent is a count of leading spaces.
    /// </summary>
    static class ConsoleWriter
    {
        public static void Write(string text, int indent)
        {
            Console.Write(new string(' ', indent) + text);
        }

        public static void WriteLine(string text)
        {
            Console.WriteLine(text);
        }

        public static void WriteLine(string text, int indent)
        {
            Console.WriteLine(new string(' ', indent) + text);
        }

        public static void WriteLine(string text, ConsoleColor color)
        {
            WriteLine(text, color, 0);
        }

        public static void WriteLine(string text, ConsoleColor color, int indent)
        {
            // The colour is set before the line and reset after it, so only this line is coloured
            // and later writes use the console's default colour.
            Console.ForegroundColor = color;
            WriteLine(text, indent);
            Console.ResetColor();
        }

        public static void WriteError(string text)
        {
            WriteLine(text, ConsoleColor.Red);
        }
    }
}
