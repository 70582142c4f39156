using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Navigation in the workspace and in Visual Studio's documents.
    /// </summary>
    public static class CatNavig
    {
        private static readonly string[] s_interfaceFolders = { "PublicInterfaces", "ProtectedInterfaces", "PrivateInterfaces" };

        /// <summary>The Visual Studio the package runs in; none outside Visual Studio.</summary>
        public static DTE Dte { get; set; }

        /// <summary>
        /// Opens the file in Visual Studio.
        /// </summary>
        public static void OpenDoc(string path)
        {
            if (Dte != null && File.Exists(path))
                Dte.ItemOperations.OpenFile(path, Constants.vsViewKindTextView);
        }

        /// <summary>
        /// The full path of the first file named header in the interface folders of the frameworks
        /// of the current workspace, the named framework first; "" when there is none.
        /// </summary>
        public static string SearchCorrespondingHeader(string framework, string project, string header)
        {
            string ws = CatToolServices.Instance.CurrentWorkspacePath;
            if (String.IsNullOrEmpty(ws) || !Directory.Exists(ws))
                return "";
            var frameworks = new List<string>(Directory.GetDirectories(ws));
            string named = frameworks.Find(fw => String.Equals(Path.GetFileName(fw), framework, StringComparison.OrdinalIgnoreCase));
            if (named != null)
            {
                frameworks.Remove(named);
                frameworks.Insert(0, named);
            }
            foreach (string fw in frameworks)
            {
                var folders = new List<string>();
                foreach (string name in s_interfaceFolders)
                    folders.Add(Path.Combine(fw, name));
                foreach (string module in Directory.GetDirectories(fw, "*.m"))
                    folders.Add(Path.Combine(module, "LocalInterfaces"));
                foreach (string folder in folders)
                {
                    string path = Path.Combine(folder, header);
                    if (File.Exists(path))
                        return path;
                }
            }
            return "";
        }
    }
}
