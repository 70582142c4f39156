using System.Collections.Generic;
using System.Linq;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>A named entry and its interface (user exit, or plugin late type).</summary>
    public class CatalogItem
    {
        public string Name { get; set; }
        public string Interface { get; set; }

        public override string ToString ()
        {
            return Name + " (" + Interface + ")";
        }
    }

    /// <summary>
    /// Model of the New ENOVIA V5 User Exit pane (catalogue UserExits.txt).
    /// </summary>
    public class NewUserExitModel
    {
        public NewUserExitModel ()
        {
            UserExits = Catalog.Read ("UserExits.txt", 2)
                .Select (f => new CatalogItem { Name = f[0], Interface = f[1] }).ToList ();
            currentUserExit = UserExits.FirstOrDefault ();
        }

        public List<CatalogItem> UserExits { get; }
        public CatalogItem currentUserExit { get; set; }

        /// <summary>The plugin late types (T_ENOVPlugin...) the user exit may extend.</summary>
        public List<CatalogItem> AvailableFor { get; private set; } = new List<CatalogItem> ();
        public CatalogItem currentAvailableFor { get; set; }

        /// <summary>Fills AvailableFor (set it before the pane is made) and selects the first.</summary>
        public IEnumerable<CatToolServices.dicoElem> Plugins
        {
            set
            {
                AvailableFor = (value ?? Enumerable.Empty<CatToolServices.dicoElem> ())
                    .Select (e => new CatalogItem { Name = e.Domain, Interface = e.Interface }).ToList ();
                currentAvailableFor = AvailableFor.FirstOrDefault ();
            }
        }
    }
}
