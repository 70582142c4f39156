using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// The workspace commands after which the views refresh.
    /// </summary>
    public enum CATCommands
    {
        catCmdGenericCatalogAdd,
        CATCmdNewFile,
        CATCmdNewFiles
    }

    /// <summary>
    /// Folder names of a framework's CNext tree.
    /// </summary>
    public enum CATWorkshop
    {
        CNext,
        code,
        dictionary
    }

    public class CatAfterEventArgs : EventArgs
    {
        /// <param name="files">the files concerned, each followed by ';'</param>
        public CatAfterEventArgs(string files, string workspace, CATCommands command, int flags)
        {
            Files = files;
            Workspace = workspace;
            Command = command;
            Flags = flags;
        }

        public string Files { get; private set; }
        public string Workspace { get; private set; }
        public CATCommands Command { get; private set; }
        public int Flags { get; private set; }
    }

    /// <summary>
    /// Tells the workspace views what a command changed.
    /// </summary>
    public class CatEventManager
    {
        private static readonly CatEventManager s_instance = new CatEventManager();

        public event EventHandler<CatAfterEventArgs> AfterEvent;

        public static CatEventManager Instance()
        {
            return s_instance;
        }

        public void SendAfterEvent(CatAfterEventArgs args)
        {
            var handler = AfterEvent;
            if (handler != null)
                handler(this, args);
        }
    }
}
