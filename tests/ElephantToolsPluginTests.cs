/*
 * Tests the plug-in's load hook and its install command by calling their protected methods through
 * reflection, as Rhino would, while capturing what they print to the console. The install test
 * first hides one script to check that a missing file makes the command fail. It then runs the
 * command twice and checks the added, updated and unchanged counts and the macros the aliases
 * point to. The alias list is static and lasts for the whole process, so the expected counts
 * depend on what earlier runs registered.
 */
using System;
using System.IO;
using System.Reflection;
using ElephantToolsPlugin;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.PlugIns;
using Xunit;

namespace ElephantToolsTests
{
    // One class, so that the tests run in turn: they share the console and the alias list.
    public class ElephantToolsPluginTests
    {
        // Calls a protected member as Rhino does and returns what it printed.
        private static string Invoke(object target, string method, object[] args, out object result)
        {
            // The stub's RhinoApp.WriteLine writes to Console, so redirecting Console.Out here is
            // what catches the plug-in's messages.
            var output = new StringWriter();
            TextWriter previous = Console.Out;
            Console.SetOut(output);
            try
            {
                result = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
            }
            finally
            {
                // Restoring in finally means that if the target throws, which reflection wraps in
                // TargetInvocationException, later tests do not keep writing into this test's
                // StringWriter.
                Console.SetOut(previous);
            }

            return output.ToString();
        }

        [Fact]
        public void OnLoadReportsSuccess()
        {
            var plugin = new ElephantToolsPlugin.ElephantToolsPlugin();
            // OnLoad takes a ref string, so reflection is given a one-element array with null as
            // the starting error message.
            string output = Invoke(plugin, "OnLoad", new object[] { null }, out object result);

            Assert.Equal(LoadReturnCode.Success, result);
            Assert.Contains("Elephant Tools plug-in loaded.", output);
            Assert.Same(plugin, ElephantToolsPlugin.ElephantToolsPlugin.Instance);
        }

        [Fact]
        public void InstallRegistersOneAliasPerScript()
        {
            var command = new ElephantInstallCommand();
            object[] args = { new RhinoDoc(), RunMode.Interactive };
            string commands = Path.Combine(Path.GetDirectoryName(command.GetType().Assembly.Location), "content", "commands");
            string tree = Path.Combine(commands, "ArrayTree.py");
            string output;
            object result;

            // Renaming the script forces the missing-script path, and the finally block renames it
            // back so the later runs find all scripts again.
            File.Move(tree, tree + ".away");
            try
            {
                output = Invoke(command, "RunCommand", args, out result);
                Assert.Equal(Result.Failure, result);
                Assert.Contains("Missing Elephant command script: " + tree, output);
            }
            finally
            {
                File.Move(tree + ".away", tree);
            }

            output = Invoke(command, "RunCommand", args, out result);
            Assert.Equal(Result.Success, result);
            // The three counts add up to 33 aliases, one for each script.
            Assert.Contains("Added: 1, Updated: 0, Unchanged: 32", output);
            Assert.Equal("! _-RunPythonScript \"" + tree + "\"", CommandAliasList.GetMacro("Tree"));
            Assert.Equal("! _-RunPythonScript \"" + Path.Combine(commands, "3DTruss.py") + "\"", CommandAliasList.GetMacro("3DTruss"));

            // Giving an existing alias a different macro makes the next run count it as Updated
            // and restore the script macro, while the other 32 stay Unchanged.
            CommandAliasList.SetMacro("AA", "! _Line");
            output = Invoke(command, "RunCommand", args, out result);
            Assert.Equal(Result.Success, result);
            Assert.Contains("Added: 0, Updated: 1, Unchanged: 32", output);
            Assert.Equal("! _-RunPythonScript \"" + Path.Combine(commands, "ArrayBetween.py") + "\"", CommandAliasList.GetMacro("AA"));
        }
    }
}
