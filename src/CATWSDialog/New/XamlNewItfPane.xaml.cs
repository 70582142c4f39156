using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog.New
{
    /// <summary>
    /// Pane of the New Interface wizard: name, parent, exposition, handler, IDL.
    /// </summary>
    public partial class XamlNewItfPane : UserControl
    {
        public XamlNewItfPane (NewInterfacePaneModel model)
        {
            InitializeComponent ();
            exposition.ItemsSource = System.Enum.GetValues (typeof (NewClassPaneModel.Exposition));
            DataContext = model;
        }
    }
}
