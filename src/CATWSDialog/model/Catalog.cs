using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// Reads the catalogues of resources/catalogs: one entry a line, fields separated by '|',
    /// '#' starts a comment line. A missing file gives an empty catalogue.
    /// </summary>
    internal static class Catalog
    {
        public static List<string[]> Read (string fileName, int fieldCount)
        {
            var entries = new List<string[]> ();
            var location = typeof (Catalog).Assembly.Location;
            if (string.IsNullOrEmpty (location))
                return entries;

            // The assembly builds into code/bin/: the catalogues are in <repo>/resources/catalogs/.
            var path = Path.Combine (Path.GetDirectoryName (location), "..", "..", "resources", "catalogs", fileName);
            if (!File.Exists (path))
                return entries;

            foreach (var line in File.ReadAllLines (path))
            {
                var text = line.Trim ();
                if (text.Length == 0 || text.StartsWith ("#", StringComparison.Ordinal))
                    continue;
                var fields = text.Split ('|').Select (f => f.Trim ()).ToArray ();
                if (fields.Length >= fieldCount)
                    entries.Add (fields);
            }
            return entries;
        }
    }
}
