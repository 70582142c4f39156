using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog.New
{
    /// <summary>
    /// Pane of the New Adapter wizard: name, interface to adapt, exposition.
    /// </summary>
    public partial class XamlNewAdapterPane : UserControl
    {
        public XamlNewAdapterPane (NewAdapterPaneModel model)
        {
            InitializeComponent ();
            exposition.ItemsSource = System.Enum.GetValues (typeof (NewClassPaneModel.Exposition));
            DataContext = model;
        }
    }
}
