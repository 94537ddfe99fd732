// Stand-in for Rhino's RhinoCommon library: only the members that the Elephant Tools plug-in calls.
using System;
using System.Collections.Generic;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

        public static void WriteLine(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }

    public class RhinoDoc
    {
    }
}

namespace Rhino.Commands
{
    public enum Result
    {
        Success,
        Failure
    }

    public enum RunMode
    {
        Interactive
    }

    public abstract class Command
    {
        public abstract string EnglishName { get; }

        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);
    }
}

namespace Rhino.PlugIns
{
    public enum LoadReturnCode
    {
        Success
    }

    public abstract class PlugIn
    {
        protected virtual LoadReturnCode OnLoad(ref string errorMessage)
        {
            return LoadReturnCode.Success;
        }
    }
}

namespace Rhino.ApplicationSettings
{
    public static class CommandAliasList
    {
        /// <summary>
        /// Aliases live only in this in-memory dictionary for the life of the process, whereas
        /// Rhino keeps its alias list in application settings that last between sessions.
        /// </summary>
        private static readonly Dictionary<string, string> Aliases =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static string GetMacro(string alias)
        {
            string macro;
            return Aliases.TryGetValue(alias, out macro) ? macro : null;
        }

        public static bool Add(string alias, string macro)
        {
            return Aliases.TryAdd(alias, macro);
        }

        public static bool SetMacro(string alias, string macro)
        {
            if (!Aliases.ContainsKey(alias))
            {
                return false;
            }

            Aliases[alias] = macro;
            return true;
        }
    }
}
