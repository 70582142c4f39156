/*
 * Holds the values a class-creation pane binds to, with empty strings and Local exposition as
 * defaults. Other pane models derive from it.
 */
namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// Model of the New Class pane.
    /// </summary>
    public class NewClassPaneModel
    {
        public enum Exposition
        {
            Local,
            Private,
            Protected,
            Public
        }

        public string classname { get; set; } = "";
        public string ParentClass { get; set; } = "";
        public Exposition ClassExposition { get; set; } = Exposition.Local;
    }
}
