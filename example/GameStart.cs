/*
 * The game's part of loading the mod, and no more: it loads the built mod assembly from the mod
 * folder's Assemblies/ and runs the class constructor of each [StaticConstructorOnStartup] type,
 * as the game does at startup. Run from the project root.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Verse;

namespace RemoveQuestTimers.Example
{
    public static class GameStart
    {
        public static void Main()
        {
            Start(Assembly.LoadFrom("Assemblies/RemoveQuestTimers.dll"));
        }

        public static void Start(Assembly mod)
        {
            foreach (Type type in mod.GetTypes())
            {
                if (type.IsDefined(typeof(StaticConstructorOnStartup), false))
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                }
            }
        }
    }
}
