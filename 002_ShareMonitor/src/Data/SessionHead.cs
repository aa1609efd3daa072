/*
 * Holds the fields of one session head. These are mostly plain get/set properties that other code
 * fills in and reads, such as the server tag that RevitSharingSet.PingServers parses into a ping
 * target. Strings start empty, times start at DateTime.MinValue, IsHeartLive starts true and
 * HeartBeat starts null. JudgeHost is the only logic here: it resolves this machine's DNS host
 * name and compares it with Machine to decide whether this session runs on the local host.
 */
using System;
using System.Net;
using ShareMonitor.Files;

namespace ShareMonitor.Data
{
    /// <summary>
    /// This class stores session head information.
    /// </summary>
    public class SessionHead
    {
        private string m_uid =  string.Empty;
        private string m_userName = string.Empty;
        private string m_build = string.Empty;
        private string m_journal = string.Empty;
        private string m_IP = string.Empty;
        private string m_machine = string.Empty;
        /// <summary>
        /// RevitSharingSet.PingServers takes the first non-empty Server among a link's heads and
        /// pings the text between its first and last double quote.
        /// </summary>
        private string m_server = string.Empty;
        private string m_central = string.Empty;
        private string m_local = string.Empty;
        private string m_timer = string.Empty;
        private string m_localTimeBias = string.Empty;
        private string m_oldUserName = string.Empty;
        /// <summary>
        /// Stays DateTime.MinValue until a time is assigned. OldTime and LastCATime default the
        /// same way.
        /// </summary>
        private DateTime m_time = DateTime.MinValue;
        private string m_oldLocal = string.Empty;
        private DateTime m_oldTime = DateTime.MinValue;
        private bool m_isHistory;
        private bool m_isHostUser;
        private bool m_isMonitorOpen;
        private bool m_isCurrentUser;
        private int m_fileVersion;
        private int m_centralFileVersion;
        /// <summary>
        /// Starts true, so a head counts as live until it is set to false.
        /// </summary>
        private bool m_isHeartLive = true;
        private DateTime m_lastCATime = DateTime.MinValue;
        private bool m_hasAlert;
        /// <summary>
        /// Null until a HeartBeatFile is assigned, so readers must allow for null.
        /// </summary>
        private HeartBeatFile m_HeartBeat;
        private int m_idleInterval;
        private bool m_hasSTCAction;
        private bool m_isActionRuningDisplay;
        
        #region properties
        
        /// <summary>
        /// Gets or sets the uid, like 4CFFCE09-3E2F-4008-A35F-C2456C6479AC.
        /// </summary>
        public string UId
        {
            get { return m_uid; }
            set { m_uid = value; }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        public string OldUserName
        {
            get { return m_oldUserName; }
            set { m_oldUserName = value; }
        }

        /// <summary>
        /// Gets or sets the build number.
        /// </summary>
        public string Build
        {
            get { return m_build; }
            set { m_build = value; }
        }

        /// <summary>
        /// Gets or sets the journal number.
        /// </summary>
        public string Journal
        {
            get { return m_journal; }
            set { m_journal = value; }
        }

        /// <summary>
        /// Gets or sets the network IP.
        /// </summary>
        public string IP
        {
            get { return m_IP; }
            set { m_IP = value; }
        }

        /// <summary>
        /// Gets or sets the machine id.
        /// </summary>
        public string Machine
        {
            get { return m_machine; }
            set { m_machine = value; }
        }

        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        public string Server
        {
            get { return m_server; }
            set { m_server = value; }
        }

        /// <summary>
        /// Gets or sets the central path.
        /// </summary>
        public string CentralPath
        {
            get { return m_central; }
            set { m_central = value; }
        }

        /// <summary>
        /// Gets or sets the local path.
        /// </summary>
        public string LocalPath
        {
            get { return m_local; }
            set { m_local = value; }
        }

        /// <summary>
        /// Gets or sets the timer.
        /// </summary>
        public string Timer
        {
            get { return m_timer; }
            set { m_timer = value; }
        }

        public string LocalTimeBias
        {
            get { return m_localTimeBias; }
            set { m_localTimeBias = value; }
        }

        /// <summary>
        /// Gets or sets the stamp time.
        /// </summary>
        public DateTime Time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        public string OldLocalPath
        {
            get { return m_oldLocal; }
            set { m_oldLocal = value; }
        }

        public DateTime OldTime
        {
            get { return m_oldTime; }
            set { m_oldTime = value; }
        }

        public bool IsHistory
        {
            get { return m_isHistory; }
            set { m_isHistory = value; }
        }

        public bool IsHostUser
        {
            get { return m_isHostUser; }
            set { m_isHostUser = value; }
        }

        public bool IsMonitorOpen
        {
            get { return m_isMonitorOpen; }
            set { m_isMonitorOpen = value; }
        }

        public bool IsCurrentUser
        {
            get { return m_isCurrentUser; }
            set { m_isCurrentUser = value; }
        }

        public int FileVersion
        {
            get { return m_fileVersion; }
            set { m_fileVersion = value; }
        }

        public int CentralFileVersion
        {
            get { return m_centralFileVersion; }
            set { m_centralFileVersion = value; }
        }

        public bool IsHeartLive
        {
            get { return m_isHeartLive; }
            set { m_isHeartLive = value; }
        }

        public HeartBeatFile HeartBeat
        {
            get { return m_HeartBeat; }
            set { m_HeartBeat = value; }
        }

        public DateTime LastCATime
        {
            get { return m_lastCATime; }
            set { m_lastCATime = value; }
        }
        
        public int IdleInterval
        {
            get { return m_idleInterval; }
            set { m_idleInterval = value; }
        }

        public bool HasAlert
        {
            get { return m_hasAlert; }
            set { m_hasAlert = value; }
        }

        public bool HasSTCAction
        {
            get { return m_hasSTCAction; }
            set { m_hasSTCAction = value; }
        }

        public bool IsActionRuningDisplay
        {
            get { return m_isActionRuningDisplay; }
            set { m_isActionRuningDisplay = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionHead"/> class.
        /// </summary>
        public SessionHead()
        { }

        public void JudgeHost()
        {
            // Dns.GetHostEntry can throw a SocketException when the name does not resolve.
            // JudgeHost does not catch it, so the exception reaches the caller.
            string hostName = Dns.GetHostName();
            // The local name is replaced by the resolved host name, which can be a fully qualified
            // name such as pc01.example.local. Machine must hold that same resolved form, though
            // case is ignored.
            hostName = Dns.GetHostEntry(hostName).HostName;
            if (0 == string.Compare(hostName, m_machine, true))
            {
                // JudgeHost only ever sets IsHostUser to true. A non-matching name leaves any
                // earlier value in place.
                m_isHostUser = true;
            }
        }
    }
}
