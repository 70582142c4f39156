using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using QuavaNex.VisualStudio.CATSCMBase;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuavaNex.VisualStudio.CATNewPackage.Tests
{
    /// <summary>
    /// A CAA workspace in a temp folder, made the current one; paths are written as Windows writes them
    /// (the tests run with MONO_IOMAP=all).
    /// </summary>
    public sealed class Workspace : IDisposable
    {
        /// <summary>
        /// Sets the shared CatToolServices instance, which is why test parallelization is disabled
        /// for the assembly.
        /// </summary>
        public Workspace()
        {
            // Windows always has it: the wizards then add the company name.
            Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows NT\CurrentVersion").Close();
            // Eight hex characters of a new GUID keep each test's folder distinct, for example
            // "catws1a2b3c4d".
            Root = Path.Combine(Path.GetTempPath(), "catws" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Root);
            CatToolServices.Instance.CurrentWorkspacePath = Root;
        }

        public string Root { get; private set; }

        /// <summary>A module's LocalDirectory: ws\Fw\ToolsData\VS2012\</summary>
        public string ModuleLocalDirectory(string framework)
        {
            // For "MyFw" this gives Root\MyFw\ToolsData\VS2012\, with a trailing backslash.
            return Root + "\\" + framework + "\\ToolsData\\" + CatToolServices.VisualVersion + "\\";
        }

        /// <summary>The keys every module wizard sets for item PROJECT_NAME of ws\MyFw\MyMod.m.</summary>
        public Dictionary<string, string> ModuleDico(string set, string item, string headerFolder)
        {
            return new Dictionary<string, string>
            {
                { "NAME", set },
                { "HEADER_PATH", Root + "\\MyFw\\" + headerFolder },
                { "MODULE_NAME", "MyMod" },
                { "MODULE_PATH", Root + "\\MyFw\\MyMod.m" },
                { "prjname", "MyMod.m" },
                { "PROJECT_NAME", item },
                { "prjpath", ModuleLocalDirectory("MyFw") }
            };
        }

        /// <summary>Writes a file of the workspace; the path is relative to its root.</summary>
        public string Write(string relativePath, string text)
        {
            // Relative paths are written with '\' and mapped to the platform separator here.
            string path = Path.Combine(Root, relativePath.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // The full path is returned, so tests can pass it to an engine or compare it with a
            // search result.
            return path;
        }

        public string Read(string relativePath)
        {
            return File.ReadAllText(Path.Combine(Root, relativePath.Replace('\\', Path.DirectorySeparatorChar)));
        }

        public bool Exists(string relativePath)
        {
            return File.Exists(Path.Combine(Root, relativePath.Replace('\\', Path.DirectorySeparatorChar)));
        }

        public void Dispose()
        {
            // Reset before deleting, so the next test starts with no current workspace.
            CatToolServices.Instance.CurrentWorkspacePath = null;
            Directory.Delete(Root, true);
        }

        /// <summary>
        /// Runs the action and closes each message box it shows; gives back how many it showed.
        /// </summary>
        public static int DismissingMessageBoxes(Action action)
        {
            int shown = 0;
            // A WinForms Timer ticks through the message loop, which a modal MessageBox keeps
            // running, so ticks arrive while a box is open.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        // Counts any open form, not only message boxes.
                        shown++;
                        form.Close();
                        // One form per tick; a later tick takes the next one.
                        break;
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }
    }
}
