using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace QuavaNex.VisualStudio.CATNewBase
{
    /// <summary>
    /// Generates the files of a template set. Dico["NAME"] names a folder of the template root
    /// (..\..\resources\visualstudio\Templates seen from the assembly, the folder the package registers)
    /// holding NAME.inf: one line "template file|destination" per file to generate.
    /// Template lines are decoded with the Visual C++ wizard tags: [!output KEY], [!if KEY], [!else], [!endif].
    /// </summary>
    public class InfFileEngine
    {
        private static readonly Regex s_output = new Regex(@"\[!output\s+([^\]\s]+)\s*\]");
        private static readonly Regex s_if = new Regex(@"^\s*\[!if\s+([^\]\s]+)\s*\]\s*$");
        private static readonly Regex s_else = new Regex(@"^\s*\[!else\]\s*$");
        private static readonly Regex s_endif = new Regex(@"^\s*\[!endif\]\s*$");

        protected Dictionary<string, string> Dico;
        protected StreamWriter _swDest;

        public InfFileEngine(Dictionary<string, string> dico)
        {
            if (dico == null)
                throw new ArgumentNullException("dico");
            Dico = dico;
        }

        private static string TemplateRoot
        {
            get
            {
                string dir = Path.GetDirectoryName(typeof(InfFileEngine).Assembly.Location);
                return Path.GetFullPath(Path.Combine(dir, "..", "..", "resources", "visualstudio", "Templates"));
            }
        }

        /// <summary>
        /// Writes every file of the template set: 0 when all were written, else the count of failures
        /// (1 at least when the set itself cannot be found).
        /// </summary>
        public int Execute()
        {
            string name;
            if (!Dico.TryGetValue("NAME", out name) || String.IsNullOrEmpty(name))
                return 1;
            string setDir = Path.Combine(TemplateRoot, name);
            string inf = Path.Combine(setDir, name + ".inf");
            if (!File.Exists(inf))
                return 1;

            int failures = 0;
            foreach (string line in Decode(File.ReadAllLines(inf)))
            {
                string[] parts = line.Split('|');
                if (parts.Length != 2 || parts[0].Trim().Length == 0)
                    continue;
                string template = Path.Combine(setDir, parts[0].Trim());
                string dest = parts[1].Trim();
                if (!Path.IsPathRooted(dest) && Dico.ContainsKey("prjpath"))
                    dest = Path.Combine(Dico["prjpath"], dest);
                if (!File.Exists(template))
                {
                    failures++;
                    continue;
                }
                Generate(template, dest);
            }
            return failures;
        }

        private void Generate(string template, string dest)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(dest));
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            using (_swDest = new StreamWriter(dest, false))
            {
                foreach (string line in Decode(File.ReadAllLines(template)))
                    _swDest.WriteLine(line);
            }
            _swDest = null;
        }

        /// <summary>
        /// Keeps the lines of the true branches, decodes them and gives back those to write.
        /// </summary>
        private IEnumerable<string> Decode(IEnumerable<string> lines)
        {
            // One entry for each open [!if]: is its current branch kept?
            var kept = new Stack<bool>();
            foreach (string line in lines)
            {
                bool outerKept = kept.Count == 0 || kept.Peek();
                Match m = s_if.Match(line);
                if (m.Success)
                {
                    string value;
                    kept.Push(outerKept && Dico.TryGetValue(m.Groups[1].Value, out value) && !String.IsNullOrEmpty(value));
                    continue;
                }
                if (s_else.IsMatch(line) && kept.Count > 0)
                {
                    bool wasKept = kept.Pop();
                    bool parentKept = kept.Count == 0 || kept.Peek();
                    kept.Push(parentKept && !wasKept);
                    continue;
                }
                if (s_endif.IsMatch(line) && kept.Count > 0)
                {
                    kept.Pop();
                    continue;
                }
                if (!outerKept)
                    continue;

                string cs = line;
                DecodeTags(ref cs);
                // A subclass that wrote its lines into _swDest itself leaves cs empty.
                if (cs.Length > 0 || line.Length == 0)
                    yield return cs;
            }
        }

        /// <summary>
        /// Decodes the common tags of one line; subclasses decode their own first, then call this.
        /// </summary>
        protected virtual int DecodeTags(ref string cs)
        {
            if (cs == null)
                throw new ArgumentNullException("cs");
            cs = s_output.Replace(cs, m =>
            {
                string value;
                return Dico.TryGetValue(m.Groups[1].Value, out value) ? value ?? "" : "";
            });
            return 0;
        }
    }
}
