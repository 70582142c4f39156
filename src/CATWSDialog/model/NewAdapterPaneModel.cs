namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// Model of the New Adapter pane: the adapter class and the interface it adapts.
    /// </summary>
    public class NewAdapterPaneModel : NewClassPaneModel
    {
        public string interfaceName { get; set; } = "";
    }
}
