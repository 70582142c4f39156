using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Pane of the New ENOVIA V5 User Exit wizard: the user exit and the plugin it extends.
    /// </summary>
    public partial class UserExitPane : UserControl
    {
        public UserExitPane (NewUserExitModel model)
        {
            InitializeComponent ();
            DataContext = model;
        }
    }
}
