namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// Model of the New Interface pane.
    /// </summary>
    public class NewInterfacePaneModel : NewClassPaneModel
    {
        public bool WithHandler { get; set; }
        public bool WithIDL { get; set; }
    }
}
