/*
 * Holds one shared registry of serial port objects keyed by trimmed port name and relays their
 * open, close and progress notifications as SerialEvent. Each SerialImpl it creates gets this
 * collection as its listener, so events from every port reach the same subscribers. Instance
 * creates the registry lazily; TryInstance and the static shutdown helpers never create it.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Pocket
{
	internal class SerialEventArgs : EventArgs
	{
		public eEventType	EventType;
		public string		Name;
		/// <summary>
		/// Total bytes written to the capture file so far; set only for progress events.
		/// </summary>
		public int			Position;
		/// <summary>
		/// Whether a ReadBytes call had a buffer armed when the progress was reported.
		/// </summary>
		public bool			Reading;
	}

	internal class SerialCollection : ICOMListener
	{
		private static SerialCollection sInstance;
		private Dictionary<string, SerialImpl> mTable = new Dictionary<string, SerialImpl>();
		public event EventHandler<SerialEventArgs> SerialEvent;

		public SerialCollection()
		{
		}

		public static void KillIfRunning()
		{
			try
			{
				if (sInstance != null)
				{
					sInstance.KillAll();
					if (sInstance.mTable != null)
					{
						sInstance.mTable.Clear();
						sInstance.mTable = null;
					}
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Closes every port but keeps the entries, so the same objects can be opened again;
		/// KillIfRunning also drops the table.
		/// </summary>
		public static void CloseAllIfRunning()
		{
			if (sInstance != null)
			{
				sInstance.KillAll();
			}
		}

		private void KillAll()
		{
			if (mTable != null)
			{
				foreach (var p in mTable.Values)
				{
					try
					{
						if (p != null)
						{
							p.Close();
						}
					}
					catch
					{}
				}
			}
		}

		public static SerialCollection TryInstance
		{
			get
			{
				return sInstance;
			}
		}

		public static SerialCollection Instance
		{
			get
			{
				if (sInstance == null)
				{
					sInstance = new SerialCollection();
				}
				return sInstance;
			}
		}

		public UserLogic.Interfaces.ISerial TryGet(string inName)
		{
			UserLogic.Interfaces.ISerial	port = null;

			if (inName != null)
			{
				inName = inName.Trim();
				if (inName != string.Empty)
				{
					if (mTable.ContainsKey(inName))
					{
						port = mTable[inName];
					}
				}
			}

			return port;
		}

		/// <summary>
		/// Unlike TryGet, this creates and stores a new, unopened SerialImpl for an unknown name.
		/// Null or blank names give null, and names are trimmed, so " COM1" and "COM1" share one
		/// object.
		/// </summary>
		public UserLogic.Interfaces.ISerial this[string inName]
		{
			get
			{
				UserLogic.Interfaces.ISerial	port = null;

				if (inName != null)
				{
					inName = inName.Trim();
					if (inName != string.Empty)
					{
						if (mTable.ContainsKey(inName) == false)
						{
							var	impl = new SerialImpl(inName, this);
							mTable.Add(inName, impl);
						}
						port = mTable[inName];
					}
				}

				return port;
			}
		}

		#region ICOMListener implementation
		public void Open(string inPort)
		{
			if (SerialEvent != null)
			{
				var e = new SerialEventArgs();
				e.EventType = eEventType.Open;
				e.Name = inPort;
				SerialEvent(this, e);
			}
		}

		public void Close(string inPort)
		{
			if (SerialEvent != null)
			{
				var	e = new SerialEventArgs();
				e.EventType = eEventType.Close;
				e.Name = inPort;
				SerialEvent(this, e);
			}
		}

		public void DataRecieved(string inPort, int inTotalCounter, bool inReading)
		{
			if (SerialEvent != null)
			{
				var	e = new SerialEventArgs();
                e.EventType = eEventType.Progress;
                e.Name = inPort;
                e.Position = inTotalCounter;
				e.Reading = inReading;
                // Progress comes from a port's reader thread, so handlers run on the thread pool
                // and cannot stall reading; open and close events are raised synchronously on the
                // caller's thread.
                System.Threading.ThreadPool.QueueUserWorkItem(CallDataReceived, e);
			}
		}

		private void CallDataReceived(object inState)
		{
			SerialEventArgs e = inState as SerialEventArgs;
			var handler = SerialEvent;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		#endregion
	}
}
