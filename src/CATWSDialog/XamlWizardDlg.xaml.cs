/*
 * Dialog that hosts wizard pages. Callers add WizardPage objects, then call StartDialog before
 * showing it. OK closes the dialog with a true result.
 */
using System.Collections.Generic;
using System.Windows;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Wizard dialog: shows a page's view; ShowDialog() returns true on OK.
    /// </summary>
    public partial class XamlWizardDlg : Window
    {
        private readonly List<WizardPage> _pages = new List<WizardPage> ();

        public XamlWizardDlg ()
        {
            InitializeComponent ();
        }

        public void AddWizardPage (WizardPage page)
        {
            _pages.Add (page);
        }

        /// <summary>Shows the first page.</summary>
        public void StartDialog ()
        {
            // With no pages, pageHost stays empty.
            if (_pages.Count == 0)
                return;
            // Only index 0 is displayed. Setting the data context lets the view's bindings resolve
            // against that page's model.
            pageHost.DataContext = _pages[0].model;
            pageHost.Content = _pages[0].view;
        }

        private void OnOk (object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
