using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog.New
{
    /// <summary>
    /// Pane of the New Command wizards: name, arguments, exclusive.
    /// </summary>
    public partial class XamlNewCommandPane : UserControl
    {
        public XamlNewCommandPane (NewCommandPaneModel model)
        {
            InitializeComponent ();
            DataContext = model;
        }
    }
}
