using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog.New
{
    /// <summary>
    /// Pane of the New Class wizard: name, parent class, exposition.
    /// </summary>
    public partial class XamlNewClassPane : UserControl
    {
        public XamlNewClassPane (NewClassPaneModel model)
        {
            InitializeComponent ();
            exposition.ItemsSource = System.Enum.GetValues (typeof (NewClassPaneModel.Exposition));
            DataContext = model;
        }
    }
}
