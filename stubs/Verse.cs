/*
 * A stand-in of the game, not the game: the Verse types the mod uses, with plain bodies.
 */
using System;

namespace Verse
{
    [AttributeUsage(AttributeTargets.Class)]
    public class StaticConstructorOnStartup : Attribute
    {
    }

    public static class Log
    {
        public static void Message(string text)
        {
            Console.WriteLine(text);
        }
    }
}
