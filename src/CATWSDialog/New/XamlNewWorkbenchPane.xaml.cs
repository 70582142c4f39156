using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog.New
{
    /// <summary>
    /// Pane of the New Workbench wizard: name, class prefix, workshop.
    /// </summary>
    public partial class XamlNewWorkbenchPane : UserControl
    {
        public XamlNewWorkbenchPane (NewWorkbenchPaneModel model)
        {
            InitializeComponent ();
            DataContext = model;
        }
    }
}
