namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// Model of the New (State) Command pane.
    /// </summary>
    public class NewCommandPaneModel
    {
        public NewCommandPaneModel (string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public bool WithArgs { get; set; }
        public bool IsExclusive { get; set; }
    }
}
