/*
 * Rhino plug-in whose ElephantInstall command finds a folder of Python command scripts near the
 * plug-in assembly and registers each one as a Rhino command alias. It first tries a "content"
 * folder beside the assembly. If that is not found, it walks up the parent directories looking for
 * an "Elephant" folder. Both searches use LooksLikeElephantRoot. RegisterAliases keeps going after
 * a missing script or a failed alias change, tallies added, updated and unchanged aliases, and
 * clears a success flag. When that flag is cleared, the command fails before the toolbar step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;

namespace ElephantToolsPlugin
{
    [System.Runtime.InteropServices.Guid("C0CB20F1-6D78-42EF-A2DF-538412566F22")]
    public class ElephantToolsPlugin : PlugIn
    {
        public ElephantToolsPlugin()
        {
            // The static Instance is assigned here, so it stays null until the plug-in object has
            // been constructed.
            Instance = this;
        }

        public static ElephantToolsPlugin Instance { get; private set; }

        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            RhinoApp.WriteLine("Elephant Tools plug-in loaded.");
            return LoadReturnCode.Success;
        }
    }

    [System.Runtime.InteropServices.Guid("F1BC8D3E-E645-4B27-B36D-C510BC401BE0")]
    public class ElephantInstallCommand : Command
    {
        /// <summary>
        /// Keys are alias names, compared case-insensitively. Values are script paths relative to
        /// the root, with forward slashes and no ".py". For example, "Tree" resolves to
        /// root/commands/ArrayTree.py.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> CommandScripts =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "Stair", "commands/Stair" },
                { "Arrow", "commands/Arrow" },
                { "Cross", "commands/Cross" },
                { "Tree", "commands/ArrayTree" },
                { "AA", "commands/ArrayBetween" },
                { "Lane", "commands/Lane" },
                { "Swing", "commands/Swing" },
                { "Sliding", "commands/Sliding" },
                { "Folding", "commands/Folding" },
                { "Spinning", "commands/Spinning" },
                { "Curtainwall", "commands/CurtainWall" },
                { "Handrail", "commands/Handrail" },
                { "SpiralStair", "commands/SpiralStair" },
                { "CoreStair", "commands/CoreStair" },
                { "CustomStair", "commands/CustomStair" },
                { "Elevator", "commands/Elevator" },
                { "Auditorium", "commands/Auditorium" },
                { "SpaceTruss", "commands/SpaceTruss" },
                { "3DTruss", "commands/3DTruss" },
                { "Hbeam", "commands/Hbeam" },
                { "Truss", "commands/Truss" },
                { "Drop2Srf", "commands/Drop2Srf" },
                { "MZ", "commands/MZ" },
                { "DDZ", "commands/DDZ" },
                { "Building", "commands/BakeB" },
                { "Parapet", "commands/Parapet" },
                { "CHP", "commands/CHP" },
                { "AZ", "commands/AZ" },
                { "CreateContour", "commands/CreateContour" },
                { "ApplyRoad", "commands/ApplyRoad" },
                { "SHP", "commands/SHPimport" },
                { "Escalator", "commands/Escalator" },
                { "ShowShortCuts", "commands/ShowShortCuts" }
            };

        public override string EnglishName
        {
            get { return "ElephantInstall"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            RhinoApp.WriteLine("Elephant Tools install check started.");

            // The packaged content folder takes precedence. The upward development search runs
            // only when it returns null.
            string elephantRoot = FindPackagedContentRoot() ?? FindDevelopmentElephantRoot();
            if (elephantRoot == null)
            {
                RhinoApp.WriteLine("Elephant source/content folder was not found.");
                return Result.Failure;
            }

            RhinoApp.WriteLine("Elephant alias source: {0}", elephantRoot);

            AliasRegistrationResult aliasResult = RegisterAliases(elephantRoot);
            // Aliases written earlier in the loop stay registered even when a later script is
            // missing or a later alias change fails.
            if (!aliasResult.Success)
            {
                return Result.Failure;
            }

            RhinoApp.WriteLine(
                "Elephant aliases are ready. Added: {0}, Updated: {1}, Unchanged: {2}",
                aliasResult.Added,
                aliasResult.Updated,
                aliasResult.Unchanged);

            // Toolbar problems only log messages, so the command still returns Success once the
            // aliases are done.
            ShowToolbarInstructions(elephantRoot);

            return Result.Success;
        }

        private static AliasRegistrationResult RegisterAliases(string elephantRoot)
        {
            var result = new AliasRegistrationResult();

            // A failure does not stop the loop, so every missing script is reported in a single
            // run.
            foreach (KeyValuePair<string, string> item in CommandScripts)
            {
                string scriptPath = ResolveScriptPath(elephantRoot, item.Value);
                if (!File.Exists(scriptPath))
                {
                    RhinoApp.WriteLine("Missing Elephant command script: {0}", scriptPath);
                    result.Success = false;
                    continue;
                }

                // In a Rhino macro, "!" cancels any running command, "_" uses the English command
                // name and "-" runs the scripted form without a dialog.
                string macro = "! _-RunPythonScript " + QuoteForRhino(scriptPath);
                // A null macro is taken to mean the alias does not exist yet, which selects the
                // Add branch.
                string current = Rhino.ApplicationSettings.CommandAliasList.GetMacro(item.Key);

                if (current == null)
                {
                    if (!Rhino.ApplicationSettings.CommandAliasList.Add(item.Key, macro))
                    {
                        RhinoApp.WriteLine("Failed to add alias: {0}", item.Key);
                        result.Success = false;
                    }
                    else
                    {
                        result.Added++;
                    }
                }
                else if (!string.Equals(current, macro, StringComparison.Ordinal))
                {
                    // Reached when the existing macro differs ordinally, even only by letter case,
                    // from the one built here, so it is overwritten.
                    if (!Rhino.ApplicationSettings.CommandAliasList.SetMacro(item.Key, macro))
                    {
                        RhinoApp.WriteLine("Failed to update alias: {0}", item.Key);
                        result.Success = false;
                    }
                    else
                    {
                        result.Updated++;
                    }
                }
                else
                {
                    result.Unchanged++;
                }
            }

            return result;
        }

        private static string ResolveScriptPath(string elephantRoot, string relativeScriptPath)
        {
            // Both separator styles become the platform separator before ".py" is appended. On
            // Windows, "commands/Stair" becomes root\commands\Stair.py.
            string normalizedRelativePath = relativeScriptPath
                .Replace('/', Path.DirectorySeparatorChar)
                .Replace('\\', Path.DirectorySeparatorChar);

            return Path.Combine(elephantRoot, normalizedRelativePath + ".py");
        }

        private static void ShowToolbarInstructions(string elephantRoot)
        {
            string toolbarFile = Path.Combine(elephantRoot, "ElephantTools.rhc");
            if (!File.Exists(toolbarFile))
            {
                RhinoApp.WriteLine("Elephant toolbar file was not found: {0}", toolbarFile);
                return;
            }

            RhinoApp.WriteLine("Elephant toolbar file:");
            RhinoApp.WriteLine(toolbarFile);
            RhinoApp.WriteLine("Drag ElephantTools.rhc into Rhino to load the toolbar.");

            try
            {
                // "/select," makes Explorer open the containing folder with the file highlighted.
                // The path is quoted so that spaces survive. If the process cannot start, the
                // error is only logged.
                Process.Start("explorer.exe", "/select,\"" + toolbarFile + "\"");
            }
            catch (Exception ex)
            {
                RhinoApp.WriteLine("Could not open toolbar folder: {0}", ex.Message);
            }
        }

        private static string FindDevelopmentElephantRoot()
        {
            string dir = GetAssemblyDirectory();
            // Each step checks for an "Elephant" subfolder and then moves to the parent directory.
            // At the filesystem root, GetParent returns null, which ends the loop.
            while (!string.IsNullOrEmpty(dir))
            {
                string candidate = Path.Combine(dir, "Elephant");
                if (LooksLikeElephantRoot(candidate))
                {
                    return candidate;
                }

                dir = Directory.GetParent(dir)?.FullName;
            }

            return null;
        }

        private static string FindPackagedContentRoot()
        {
            string candidate = Path.Combine(GetAssemblyDirectory(), "content");
            if (!LooksLikeElephantRoot(candidate))
            {
                return null;
            }

            return candidate;
        }

        private static bool LooksLikeElephantRoot(string path)
        {
            // A folder qualifies only if it has both a commands subfolder and shapefile.py. The
            // individual scripts are checked later, in RegisterAliases.
            return Directory.Exists(Path.Combine(path, "commands")) &&
                   File.Exists(Path.Combine(path, "shapefile.py"));
        }

        private static string GetAssemblyDirectory()
        {
            // This directory is the starting point for both root searches.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private static string QuoteForRhino(string value)
        {
            // Embedded double quotes are backslash-escaped and the whole value is wrapped in
            // quotes, so a path such as C:\My Tools\a.py stays one argument.
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }

        private sealed class AliasRegistrationResult
        {
            public int Added { get; set; }
            public int Updated { get; set; }
            public int Unchanged { get; set; }
            /// <summary>
            /// Success starts true and the code only ever sets it to false, so a single failure
            /// marks the whole run as failed.
            /// </summary>
            public bool Success { get; set; } = true;
        }
    }
}
