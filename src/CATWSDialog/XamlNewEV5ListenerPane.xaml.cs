using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Pane of the New ENOVIA V5 Event Listener wizard: package, class, event.
    /// </summary>
    public partial class XamlNewEV5ListenerPane : UserControl
    {
        public XamlNewEV5ListenerPane (NewEV5EventListenerModel model)
        {
            InitializeComponent ();
            DataContext = model;
        }
    }
}
