/*
 * Pings a list of hosts in parallel on the thread pool and reports when all have answered.
 * PingServerManager runs one BackgroundWorker pass at a time; the pass creates a PingServerResult
 * and a ManualResetEvent for each distinct host name, queues PingServer.Ping for each, and waits
 * on every event before the worker completes. Each PingServer writes its outcome into its result
 * object and signals its event. The completion handler raises PingCompleted, after which IsTimeout
 * and AreAllSuccessful summarize m_pingResults.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net;
using System.Threading;
using System.ComponentModel;

namespace ShareMonitor.Performance
{
    internal class PingServer
    {
        /// <summary>
        /// Signalled once per Ping call in the finally block, so the waiting worker is released
        /// even on early returns and exceptions.
        /// </summary>
        ManualResetEvent m_doneEvent;

        /// <summary>
        /// Milliseconds passed to Ping.Send; static, so one value applies to every PingServer.
        /// </summary>
        private static int m_pingTimeOut = 1000;
        public static int PingTimeOut
        {
            get { return PingServer.m_pingTimeOut; }
            set { PingServer.m_pingTimeOut = value; }
        }

        public PingServer(ManualResetEvent doneEvent)
        {
            m_doneEvent = doneEvent;
        }

        /// <summary>
        /// Takes object so it can serve as a WaitCallback; an argument that is not a
        /// PingServerResult is ignored apart from signalling the event.
        /// </summary>
        public void Ping(Object hostInfo)
        {
            try
            {
                PingServerResult pingResult = hostInfo as PingServerResult;
                if (pingResult == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(pingResult.Server))
                {
                    pingResult.Result = PingResult.HostNotFound;
                    return;
                }

                try
                {
                    Ping requestPing = new Ping();

                    // The local machine counts as reachable without a ping, compared
                    // case-insensitively. Only the name returned by GetHostEntry matches, or the
                    // plain host name when it does not resolve, so the local machine named in any
                    // other form is pinged normally.
                    string localHostName = System.Net.Dns.GetHostName();
                    try
                    {
                        localHostName = System.Net.Dns.GetHostEntry(localHostName).HostName;
                    }
                    catch (Exception)
                    {
                    }
                    if (string.Compare(pingResult.Server, localHostName, true) == 0)
                    {
                        pingResult.Result = PingResult.Success;
                        return;
                    }

                    // Send blocks this pool thread for up to PingTimeOut milliseconds.
                    PingReply pingReply = requestPing.Send(pingResult.Server, PingServer.PingTimeOut);

                    if (IPStatus.Success == pingReply.Status)
                    {
                        pingResult.Result = PingResult.Success;
                        return;
                    }
                    else if (IPStatus.TimedOut == pingReply.Status)
                    {
                        pingResult.Result = PingResult.TimeOut;
                        return;
                    }
                    else
                    {
                        // Any other status, such as an unreachable destination, maps to Error.
                        pingResult.Result = PingResult.Error;
                        return;
                    }
                }
                catch (System.Net.Sockets.SocketException)
                {
                    // A socket error, for example from Dns.GetHostName above, maps to
                    // HostNotFound; other exceptions map to Error.
                    pingResult.Result = PingResult.HostNotFound;
                    return;
                }
                catch (Exception )
                {
                    pingResult.Result = PingResult.Error;
                    return;
                }

            }
            finally
            {
                m_doneEvent.Set();
            }
        }
    }

    public class PingServerResult
    {
        private string m_server = string.Empty;
        public string Server
        {
            get { return m_server; }
            set { m_server = value; }
        }

        /// <summary>
        /// Starts as Success, so a result whose ping has not finished yet reads as successful.
        /// </summary>
        private PingResult m_result = PingResult.Success;
        public PingResult Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        public PingServerResult(string server)
        {
            m_server = server;
        }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(m_server))
            {
                return string.Empty;
            }

            // Example: server "hostA" that timed out gives "hostA:", a tab, then "TimeOut".
            return string.Format("{0}:\t{1}", m_server, m_result);
        }
    }

    public class PingServerManager
    {
        private List<string> m_servers;
        /// <summary>
        /// Holds the list from the last accepted Ping call, or null before the first one.
        /// </summary>
        public List<string> Servers
        {
            get { return m_servers; }
        }

        public bool IsTimeout
        {
            get
            {
                // A pass still running counts as a time-out.
                if (m_bgWorker.IsBusy)
                {
                    return true;
                }

                bool result = false;
                foreach (PingServerResult pingResult in m_pingResults)
                {
                    // True if any host timed out; with no results this stays false.
                    result |= PingResult.TimeOut == pingResult.Result;
                }

                return result;
            }
        }

        public bool AreAllSuccessful
        {
            get
            {
                if (m_bgWorker.IsBusy)
                {
                    // A pass still running is never reported as successful.
                    return false;
                }

                bool result = true;
                foreach (PingServerResult pingResult in m_pingResults)
                {
                    // Every host must report Success; with no results, as before any pass, this
                    // stays true.
                    result &= PingResult.Success == pingResult.Result;
                }

                return result;
            }
        }

        /// <summary>
        /// Cleared and refilled on the worker thread during a pass; the two summary properties read
        /// it only after checking that the worker is idle.
        /// </summary>
        List<PingServerResult> m_pingResults = new List<PingServerResult>();

        BackgroundWorker m_bgWorker;

        public PingServerManager()
        {
            this.InitializeBgWorker();
        }

        public void Ping(List<string> servers)
        {
            // A call while a pass is running is dropped, not queued.
            if (this.m_bgWorker.IsBusy)
            {
                return;
            }

            if (null == servers || 0 == servers.Count)
            {
                return;
            }

            this.m_servers = servers;

            try
            {
                // Any exception from starting the worker is ignored, so the call simply has no
                // effect.
                this.m_bgWorker.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }

        private void InitializeBgWorker()
        {
            this.m_bgWorker = new BackgroundWorker();

            this.m_bgWorker.DoWork += new DoWorkEventHandler(this.bgWorker_DoWork);
            this.m_bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgWorker_RunWorkerCompleted);

        }

        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<ManualResetEvent> doneEvents = new List<ManualResetEvent>();
            // Used as a set: duplicate names, compared case-sensitively, are pinged once, so {"a",
            // "a", "b"} gives two pings and two results.
            Dictionary<string, int> hashServers = new Dictionary<string, int>();

            //Clear old result
            this.m_pingResults.Clear();

            foreach (string server in this.m_servers)
            {
                if (!hashServers.ContainsKey(server))
                {
                    hashServers.Add(server, 0);

                    ManualResetEvent pingEvent = new ManualResetEvent(false);
                    doneEvents.Add(pingEvent);

                    PingServer pingServer = new PingServer(pingEvent);

                    PingServerResult pingResult = new PingServerResult(server);

                    this.m_pingResults.Add(pingResult);

                    ThreadPool.QueueUserWorkItem(new WaitCallback(pingServer.Ping), pingResult);
                }
            }

            // Each ping is waited for in turn, since WaitAll accepts at most 64 handles.
            foreach (ManualResetEvent doneEvent in doneEvents)
            {
                doneEvent.WaitOne();
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the synchronization context captured by RunWorkerAsync,
        /// so a pass started from the UI thread reports there; exceptions from handlers are
        /// discarded.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (this.PingCompleted != null)
                {
                    this.PingCompleted(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
        }
        public event PingCompletedEventHandler PingCompleted;
    }
}
