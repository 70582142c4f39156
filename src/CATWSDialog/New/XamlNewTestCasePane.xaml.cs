using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog.New
{
    /// <summary>
    /// Pane of the New Test Case wizard: executable, environment, record, excluded OS.
    /// </summary>
    public partial class XamlNewTestCasePane : UserControl
    {
        public XamlNewTestCasePane (NewTestCasePaneModel model)
        {
            InitializeComponent ();
            DataContext = model;
        }
    }
}
