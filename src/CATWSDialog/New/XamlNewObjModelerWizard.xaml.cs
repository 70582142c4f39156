/*
 * Dialog that edits a NewObjModelerWizardModel. The constructor only keeps the model, and Init
 * must run before the dialog is shown. The Add and Remove handlers then edit the model's
 * InterfacesToImplement list, and OK closes the dialog with a true result.
 */
using System;
using System.Windows;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace QuavaNex.VisualStudio.CATWSDialog.New
{
    /// <summary>
    /// New Object Modeler Component wizard; ShowDialog() returns true on OK.
    /// </summary>
    public partial class XamlNewObjModelerWizard : Window
    {
        private readonly NewObjModelerWizardModel _model;

        public XamlNewObjModelerWizard (NewObjModelerWizardModel model)
        {
            InitializeComponent ();
            _model = model;
        }

        /// <summary>Fills the choices, then binds the model (the selections need the choices).</summary>
        public void Init ()
        {
            exposition.ItemsSource = Enum.GetValues (typeof (NewClassPaneModel.Exposition));
            extensionType.ItemsSource = Enum.GetValues (typeof (NewObjModelerWizardModel.Extension));
            // BOAInterface looks for these prefixes. Index 0 makes TIE the default kind.
            interfaceKind.ItemsSource = new[] { "TIE", "TIEchain", "BOA" };
            interfaceKind.SelectedIndex = 0;
            DataContext = _model;
        }

        private void OnAdd (object sender, RoutedEventArgs e)
        {
            // A name that is blank after trimming adds nothing.
            var name = interfaceName.Text.Trim ();
            if (name.Length == 0 || interfaceKind.SelectedItem == null)
                return;
            // For example, kind BOA and the text " MyItf " give "BOA-MyItf".
            var entry = interfaceKind.SelectedItem + "-" + name;
            // The same kind and name added twice is kept only once.
            if (!_model.InterfacesToImplement.Contains (entry))
                _model.InterfacesToImplement.Add (entry);
            interfaceName.Clear ();
        }

        private void OnRemove (object sender, RoutedEventArgs e)
        {
            var entry = interfaces.SelectedItem as string;
            // With nothing selected in the list, Remove does nothing.
            if (entry != null)
                _model.InterfacesToImplement.Remove (entry);
        }

        private void OnOk (object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
