/*
 * Tracks whether the server is reachable by polling on a System.Threading.Timer every five
 * seconds, and exposes the result as ConnectionState with a StateChanged event. Each tick stops
 * the timer, checks for a non-loopback local address, then asks the server for its time or calls
 * the web service Test method. It re-arms the timer unless KillTimer has marked the manager as
 * dying. mMutexPolling guards the state value, and mTimerRunning is held while a server check runs
 * so KillTimer can wait for it.
 */
using System;
using Lorbenix.GenericLib;
using System.Net;
using System.Threading;
using System.IO;
using System.Text;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Pocket
{
    public sealed class ConnectionMgr
    {
        /// <summary>
        /// Singleton created on first access to Manager; creating it starts polling.
        /// </summary>
        static ConnectionMgr sThis;
        Timer mTimerPolling;
        Mutex mMutexPolling = new Mutex();
        /// <summary>
        /// Held by CheckConnection during the server check and by KillTimer while stopping.
        /// </summary>
        Mutex mTimerRunning = new Mutex();
        eConnectionState mConnectionState;
        WSClients mWS = Clients.CreateService();
        /// <summary>
        /// Set by KillTimer so an in-flight check does not re-arm the timer.
        /// </summary>
        bool mDying;
        
        /// <summary>
        /// Raised only when the state value changes, on the thread that changed it, usually a timer
        /// thread-pool thread.
        /// </summary>
        public event EventHandler StateChanged;

        private ConnectionMgr()
        {
            StartPolling();
            Clients.SetProxyDefaults(mWS);
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        public static ConnectionMgr Manager
        {
            get
            {
                if (sThis == null)
                    sThis = new ConnectionMgr();
                return sThis;
            }
        }

        public eConnectionState ConnectionState
        {
            get
            {
                mMutexPolling.WaitOne();
                eConnectionState ret = mConnectionState;
                mMutexPolling.ReleaseMutex();
                return ret;
            }
            // The comparison runs outside the lock and the event fires after the lock is released,
            // so handlers can read ConnectionState without blocking.
            set
            {
                if (mConnectionState != value)
                {
                    mMutexPolling.WaitOne();
                    mConnectionState = value;
                    mMutexPolling.ReleaseMutex();

                    OnStateChanged(this, EventArgs.Empty);
                }
            }
        }

        public void StopPolling()
        {
            if (mTimerPolling != null)
            {
                mTimerPolling.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Marks the manager as dying, waits up to five seconds for a running server check to
        /// finish, then stops the timer. Any failure in this sequence is swallowed.
        /// </summary>
        public static void KillTimer()
        {
            if (sThis != null)
            {
                try
                {
                    sThis.mDying = true;
                    sThis.mTimerRunning.WaitOne(5000, false);
                    sThis.StopPolling();
                    sThis.mTimerRunning.ReleaseMutex();
                }
                catch { }
            }
        }

        /// <summary>
        /// Resets the state to Unknown without raising StateChanged, and arms the timer for a first
        /// check after five seconds.
        /// </summary>
        public void StartPolling()
        {
            mDying = false;
            mConnectionState = eConnectionState.Unknown;
            
            InitPollingTimer();
        }

        /// <summary>
        /// Creates the timer on first use and reuses it afterwards. Due time and period are both
        /// 5000 ms, but each tick stops the timer and re-arms it when done, so checks do not
        /// overlap.
        /// </summary>
        private void InitPollingTimer()
        {
            int val = 5000;
            if (mTimerPolling == null)
            {
                mTimerPolling = new Timer(CheckConnection, null, val, val);
            }
            else
            {
                mTimerPolling.Change(val, val);
            }
        }

        /// <summary>
        /// Counts the machine as connected when the first address resolved for its own host name is
        /// not 127.0.0.1. A lookup failure or an empty address list counts as not connected.
        /// </summary>
        private bool IsConnected()
        {
            bool ret = false;
            try
            {
                ret = (Dns.GetHostEntry(Dns.GetHostName()).AddressList[0].ToString() != IPAddress.Parse("127.0.0.1").ToString());
            }
            catch (Exception)
            {
            }
            return ret;
        }

        
        /// <summary>
        /// Fetches TestConnection.ashx over HTTP 1.0 without keep-alive, parses the body as a date
        /// and marks it as UTC. Any failure, including an unparseable body, returns false and
        /// leaves outServerTime at DateTime.MinValue.
        /// </summary>
        public bool GetServerTime(out DateTime outServerTime)
        {
            bool ret = false;
            outServerTime = DateTime.MinValue;

            try
            {
                Uri surl = new Uri(GenInfo.GetURLPrefix() + GenInfo.ServerAddress + "/" + GenInfo.URL + "TestConnection.ashx");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(surl);
                Clients.SetWebRequestDefaults(request);
                request.KeepAlive = false;
                request.ProtocolVersion = HttpVersion.Version10;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Encoding enc = System.Text.Encoding.GetEncoding(response.CharacterSet);
                    using (Stream resStream = response.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(resStream, enc))
                        {
                            String returnVal = sr.ReadToEnd();
                            outServerTime = DateTime.Parse(returnVal);
                            outServerTime = DateTime.SpecifyKind(outServerTime, DateTimeKind.Utc);
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        private void CheckConnection(object inState)
        {
            StopPolling();
            bool mutexLocked = false;
            try
            {
                eConnectionState old = ConnectionState;
                DateTime serverTime = DateTime.MinValue;

                if (IsConnected())
                {
                    mTimerRunning.WaitOne ();
                    mutexLocked = true;
                    // Connected is reached when server checking is switched off, the server time
                    // was read, or the fallback Test call returns. If Test throws, the outer catch
                    // sets Disconnected.
                    if (!GenInfo.EffictiveDoNotCheckServerConnectivity && !GetServerTime(out serverTime))
                    {
                        mWS.Url = GenInfo.GetURLPrefix() + GenInfo.ServerAddress + "/" + GenInfo.URL + "WSClients.asmx";
                        mWS.Test();
                    }
                    ConnectionState = eConnectionState.Connected;
                }
                else
                {
                    ConnectionState = eConnectionState.Disconnected;
                }

                // Logging failures are ignored so they cannot change the state outcome. When the
                // server time was not read, serverTime stays MinValue and is logged as null.
                if (old != ConnectionState)
                {
                    try
                    {
                        SubjectLogManager.AddLogGeneral(eSubjectLogAction.ConnectivityChanged, string.Format("State[{0}], ServerTime[{1}], ServerTimeAsLocal[{2}]",
                            mConnectionState, serverTime != DateTime.MinValue ? serverTime.ToString() : null, serverTime != DateTime.MinValue ? serverTime.ToLocalTime().ToString() : null));
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception)
            {
                ConnectionState = eConnectionState.Disconnected;
            }
            finally
            {
                if (mutexLocked)
                {
                    mTimerRunning.ReleaseMutex();
                }
            }

            if (!mDying)
            {
                InitPollingTimer();
            }
        }

        

    }
}
