// Example host: does Rhino's part of starting the plug-in, loading it and running the commands named on the command line.
using System;
using System.Linq;
using System.Reflection;
using Rhino;
using Rhino.Commands;

namespace ElephantToolsExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var plugin = new ElephantToolsPlugin.ElephantToolsPlugin();
            // OnLoad takes its error message by ref, so the one-element array passes null in and
            // receives whatever the plug-in writes back.
            Console.WriteLine(Invoke(plugin, "OnLoad", new object[] { null }));

            // With no names given, only ElephantInstall runs.
            foreach (string name in args.Length > 0 ? args : new[] { "ElephantInstall" })
            {
                // A fresh instance of every Command subclass is made for each name, and the first
                // whose English name matches, ignoring case, is run.
                Command command = plugin.GetType().Assembly.GetTypes()
                    .Where(type => type.IsSubclassOf(typeof(Command)))
                    .Select(type => (Command)Activator.CreateInstance(type))
                    .FirstOrDefault(candidate => string.Equals(candidate.EnglishName, name, StringComparison.OrdinalIgnoreCase));
                if (command == null)
                {
                    Console.WriteLine("Unknown command: {0}", name);
                    continue;
                }

                Console.WriteLine(Invoke(command, "RunCommand", new object[] { new RhinoDoc(), RunMode.Interactive }));
            }
        }

        // Protected members are reached as Rhino's loader reaches them.
        private static object Invoke(object target, string method, object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }
    }
}
