using System.Collections.Generic;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// Model of the New Test Case pane.
    /// </summary>
    public class NewTestCasePaneModel
    {
        /// <summary>An operating system the test case may be excluded from.</summary>
        public class OsChoice
        {
            public string Name { get; set; }
            public bool Excluded { get; set; }
        }

        public List<OsChoice> OSChoices { get; } =
            new[] { "intel_a", "win_b64", "aix_a", "solaris_a", "hpux_b", "irix_a" }
                .Select (os => new OsChoice { Name = os }).ToList ();

        /// <summary>The OS names the user ticked.</summary>
        public IEnumerable<string> OSToExclude
        {
            get { return OSChoices.Where (o => o.Excluded).Select (o => o.Name).ToList (); }
        }

        public string Executable { get; set; } = "CNEXT";
        public string Environment { get; set; } = "";
        public bool IsARecord { get; set; }
        public string ENOVIAServer { get; set; } = "";
    }
}
