using System;
using Lorbenix.HttpLib;

namespace SolroVik.AsyncProtocolHandler 
{
	// Abort Delegate
	public delegate void AbortEventHandler(object Sender, AbortEventArgs e);
}
