using System;
using System.Collections.Generic;
using System.IO;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Services on the CAA workspace open in Visual Studio.
    /// </summary>
    public class CatToolServices
    {
        /// <summary>The Visual Studio folder under ToolsData.</summary>
        public static readonly string VisualVersion = "VS2012";

        /// <summary>
        /// Created with the type, so Instance never returns null.
        /// </summary>
        private static readonly CatToolServices s_instance = new CatToolServices();

        public static CatToolServices Instance
        {
            get { return s_instance; }
        }

        /// <summary>The folder of the workspace open in Visual Studio.</summary>
        public string CurrentWorkspacePath { get; set; }

        public string TempWorkspacePath { get; set; }

        /// <summary>
        /// A variable of the CAA environment Visual Studio was started in; "" when unset.
        /// </summary>
        public string GetEnvValue(string name)
        {
            // An unset variable gives "" rather than null, so callers can concatenate or compare
            // without a null check.
            return Environment.GetEnvironmentVariable(name) ?? "";
        }

        /// <summary>
        /// One entry per line "Domain Interface libModule" of the dictionaries
        /// &lt;ws&gt;\&lt;Fw&gt;\CNext\code\dictionary\*.dico of the current workspace.
        /// </summary>
        public static IEnumerable<dicoElem> GetDicoList()
        {
            var list = new List<dicoElem>();
            string ws = s_instance.CurrentWorkspacePath;
            // With no current workspace, or a folder that is gone, the list is empty rather than
            // an exception being thrown.
            if (String.IsNullOrEmpty(ws) || !Directory.Exists(ws))
                return list;
            // Only the direct subfolders of the workspace, the frameworks, are searched.
            foreach (string fw in Directory.GetDirectories(ws))
            {
                string dicoDir = Path.Combine(fw, "CNext", "code", "dictionary");
                if (!Directory.Exists(dicoDir))
                    continue;
                // Only *.dico files are read; other files in the folder, such as .iid, are
                // skipped.
                foreach (string file in Directory.GetFiles(dicoDir, "*.dico"))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        // A null separator splits on any whitespace and drops the empty runs.
                        // "MyWkb\tCATIWorkbench\tlibMyWkb" gives three fields, and a blank or
                        // space-only line gives none.
                        string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        if (fields.Length == 0 || fields[0].StartsWith("#", StringComparison.Ordinal))
                            continue;
                        // A line with fewer than three fields still gives an entry, with "" for
                        // the missing ones.
                        list.Add(new dicoElem
                        {
                            Domain = fields[0],
                            Interface = fields.Length > 1 ? fields[1] : "",
                            Library = fields.Length > 2 ? fields[2] : ""
                        });
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// An entry of a workspace dictionary.
        /// </summary>
        public class dicoElem
        {
            public string Domain { get; set; }
            public string Interface { get; set; }
            public string Library { get; set; }
        }
    }
}
