using System.Collections.Generic;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// A workshop a workbench can belong to (catalogue Workshops.txt).
    /// </summary>
    public class Workshop
    {
        /// <summary>The workshop module the workbench links with.</summary>
        public string feature { get; set; }

        /// <summary>The workshop configuration interface the workbench implements.</summary>
        public string Interface { get; set; }

        public override string ToString ()
        {
            return feature + " (" + Interface + ")";
        }
    }

    /// <summary>
    /// Model of the New Workbench pane.
    /// </summary>
    public class NewWorkbenchPaneModel
    {
        public NewWorkbenchPaneModel ()
        {
            Workshops = Catalog.Read ("Workshops.txt", 2)
                .Select (f => new Workshop { feature = f[0], Interface = f[1] }).ToList ();
            AssociatedWorkshop = Workshops.FirstOrDefault ();
        }

        public string WorkbenchName { get; set; } = "";
        public string ClassPrefix { get; set; } = "";
        public Workshop AssociatedWorkshop { get; set; }
        public List<Workshop> Workshops { get; }
    }
}
