// Stand-in for the vendor's error-report mail service (not part of this repository):
// instead of mailing the report, it writes it to the trace.
using System;
using System.Diagnostics;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    public static class CatLogManager
    {
        public static void SendMail(Exception exception, string context)
        {
            Trace.TraceError("{0}: {1}", context, exception);
        }
    }
}
