/*
 * Carries source-control requests from the wizards to whoever subscribes. A caller builds a
 * ScmActionEventArgs with the workspace, command, file and flags, then passes it to
 * SendRequestEvent on the shared instance. That method raises RequestEvent on the caller's thread.
 */
using System;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// The source-control commands the wizards request on a file.
    /// </summary>
    public enum AdlCommands
    {
        CheckOut,
        me_ScmReserveCommand,
        SCM_EDITSOURCE
    }

    public class ScmActionEventArgs : EventArgs
    {
        public ScmActionEventArgs(string workspace, AdlCommands command, string file, int flags)
        {
            Workspace = workspace;
            Command = command;
            File = file;
            Flags = flags;
        }

        public string Workspace { get; private set; }
        public AdlCommands Command { get; private set; }
        public string File { get; private set; }
        public int Flags { get; private set; }
    }

    /// <summary>
    /// Hands the wizards' requests on to the source-control integration.
    /// </summary>
    public class ScmEventManager
    {
        /// <summary>
        /// Created once, when the class is first used. Instance() returns this object every time,
        /// so all senders and subscribers share one event.
        /// </summary>
        private static readonly ScmEventManager s_instance = new ScmEventManager();

        public event EventHandler<ScmActionEventArgs> RequestEvent;

        public static ScmEventManager Instance()
        {
            return s_instance;
        }

        public void SendRequestEvent(ScmActionEventArgs args)
        {
            // Copying the event into a local means that a subscriber removed between the null
            // check and the call cannot cause a null call. With no subscriber, the request is
            // dropped.
            var handler = RequestEvent;
            if (handler != null)
                handler(this, args);
        }
    }
}
