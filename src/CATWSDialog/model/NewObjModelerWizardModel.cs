/*
 * Extends the class pane model with a feature, an extension kind and a list of interfaces. The
 * dialog fills that list with kind-prefixed entries, and BOAInterface reads the BOA one back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// Model of the New Object Modeler Component wizard.
    /// </summary>
    public class NewObjModelerWizardModel : NewClassPaneModel
    {
        public enum Extension
        {
            ExtensionType_Default,
            ExtensionType_CacheExtension,
            ExtensionType_CodeExtension,
            ExtensionType_DataExtension,
            ExtensionType_TransientExtension
        }

        public NewObjModelerWizardModel (string name)
        {
            // Seeds the inherited classname with the given name.
            classname = name;
        }

        /// <summary>The interface of the first "BOA-" entry, "" if none.</summary>
        public string BOAInterface
        {
            get
            {
                // Entries are scanned in insertion order, and the ordinal check ignores "boa-".
                // Substring(4) drops the prefix, so "BOA-MyItf" gives "MyItf".
                return InterfacesToImplement.Where (s => s.StartsWith ("BOA-", StringComparison.Ordinal))
                    .Select (s => s.Substring (4)).FirstOrDefault () ?? "";
            }
        }

        public string AssociatedFeature { get; set; } = "";
        /// <summary>
        /// Stays ExtensionType_Default until the dialog's binding changes it.
        /// </summary>
        public Extension OMExtensionType { get; set; } = Extension.ExtensionType_Default;

        /// <summary>"TIE-&lt;itf&gt;", "TIEchain-&lt;itf&gt;" or "BOA-&lt;itf&gt;".</summary>
        public ObservableCollection<string> InterfacesToImplement { get; } = new ObservableCollection<string> ();
    }
}
