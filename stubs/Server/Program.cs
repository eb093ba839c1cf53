// Stand-in for the survey server: starts the web service of SoapHost on 127.0.0.1.
// Usage: mono Server.exe <port> <data folder>
using System;
using System.Globalization;
using System.Threading;

namespace SurveyToGo.Server
{
	public static class Program
	{
		public static int Main(string[] inArgs)
		{
			int lPort;
			if (inArgs.Length != 2 || !int.TryParse(inArgs[0], NumberStyles.None, CultureInfo.InvariantCulture, out lPort))
			{
				Console.Error.WriteLine("usage: Server.exe <port> <data folder>");
				return 2;
			}
			SoapHost lHost = new SoapHost(lPort, inArgs[1]);
			lHost.Start();
			Console.WriteLine("Serving http://127.0.0.1:{0}/ (WSClients.asmx, TestConnection.ashx) from {1}", lPort, inArgs[1]);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
