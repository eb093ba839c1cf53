using System;

namespace SolroVik.AsyncProtocolHandler
{
    /// <summary>
    /// Arguments of AbortEventHandler: raised when an asynchronous protocol request is aborted.
    /// </summary>
    public class AbortEventArgs : EventArgs
    {
    }
}
