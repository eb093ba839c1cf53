using System;

namespace SolroVik.AsyncProtocolHandler 
{
	// Abort Delegate
	public delegate void AbortEventHandler(object Sender, AbortEventArgs e);
}
