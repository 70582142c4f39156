namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// One page of a XamlWizardDlg: a view (UserControl) and the model it binds to.
    /// </summary>
    public class WizardPage
    {
        public object view { get; set; }
        public object model { get; set; }

        public WizardPage ()
        {
        }

        public WizardPage (object view, object model)
        {
            this.view = view;
            this.model = model;
        }
    }
}
