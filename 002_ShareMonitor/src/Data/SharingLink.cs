/*
 * Tracks one local-to-central file pairing by polling a slog file kept in a backup folder beside
 * the central file. It turns the slog's session heads, access records, requests and alerts into
 * current sets and per-pass change sets, and raises balloon notifications. Refresh runs the first
 * read as ProcessReadingSlog on a background task; after that, each Refresh whose status is not
 * New reads synchronously through ReadSlogFile, whose Group and Check helpers run in a fixed
 * order, followed by RefreshProgress. The shared CurrentSessions list claims a session for this
 * link by appending "using" to its id, and SetCurrentUser chooses the claimed session that
 * supplies m_sessionId and m_userName. m_isReadSuccess separates the first full pass, which scans
 * every head and adds no balloons, from later incremental passes.
 */
using ShareMonitor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ShareMonitor.Data
{
    using ShareMonitor.Files;
    using ShareMonitor.Properties;
    /// <summary>
    /// Two links are equal when their local and central paths match ignoring case and their command
    /// GUIDs match with case.
    /// </summary>
    public class SharingLink
    {

    #region Private Members

        /// <summary>
        /// Stays -1 only until a constructor assigns a new ID.
        /// </summary>
        private long m_id = -1;
        /// <summary>
        /// Compared with case in Equals, and appended to the keys of same-user balloons so that
        /// each link's balloons stay apart.
        /// </summary>
        private string m_commandGUID = string.Empty;

        /// <summary>
        /// Set false after repeated misses of the slog file in ReadSlogFile, and set back to true
        /// when the file is found again while IsCFSLastTime is false.
        /// </summary>
        private bool m_isCFSConnected = true;
        /// <summary>
        /// Set only from outside through IsCFSLastTime. While it is false, ReadSlogFile throttles
        /// reads during reconnection and re-registers the monitor once the slog is back.
        /// </summary>
        private bool m_isCFSLastTime = true;

        /// <summary>
        /// May be replaced by the session head's LocalPath when GroupRecords sees the own session
        /// report a different local path.
        /// </summary>
        private string m_localFile = string.Empty;
        private string m_centralFile = string.Empty;
        /// <summary>
        /// Derived once in the constructor by GetSlogPath; empty when the central path is null or
        /// invalid.
        /// </summary>
        private string m_slogPath = string.Empty;

        /// <summary>
        /// Filled from the claimed session head by SetCurrentUser, or when GroupRecords sees the
        /// own session's user name change.
        /// </summary>
        private string m_userName = string.Empty;
        /// <summary>
        /// Empty until SetCurrentUser claims a matching session. While it is empty, WriteSlogFile
        /// cannot build a monitor number and writes nothing.
        /// </summary>
        private string m_sessionId = string.Empty;
        /// <summary>
        /// Holds the previous local path after GroupRecords detects a rename of the own session's
        /// local file.
        /// </summary>
        private string m_oldLocalFile = string.Empty;

        private ArrayList m_records = new ArrayList();
        /// <summary>
        /// Starts as InitializeStart and becomes New when the first background read ends, unless
        /// the link was closed in the meantime.
        /// </summary>
        private RecordStatus m_linkStatus = RecordStatus.InitializeStart;

        /// <summary>
        /// Built lazily as "$" plus the session id on the first WriteSlogFile call that has a
        /// session id. After that it is not rebuilt, even if m_sessionId changes.
        /// </summary>
        private string m_monitorNumber = string.Empty;

        /// <summary>
        /// False until the first successful slog read. Every grouping and check step treats false
        /// as the initial full pass: all heads are scanned and no balloons are added.
        /// </summary>
        private bool m_isReadSuccess;

        /// <summary>
        /// Cleared at the start of each GroupRecords pass, and set when the own session's user name
        /// changes or SetCurrentUser claims a session.
        /// </summary>
        private bool m_isUserChanged;

        private int m_fileNameIndex;

        // Pair file and last STC time for STC records.
        private string m_pairFile = string.Empty;

        /// <summary>
        /// Holds the end time of the last completed STC on this local file. Reset to MinValue while
        /// an STC by the current user is running.
        /// </summary>
        private DateTime m_lastSTCTime = DateTime.MinValue;

        /// <summary>
        /// Counts refreshes that found no slog while IsCFSLastTime was true. The eleventh miss
        /// marks the link disconnected and restarts the count.
        /// </summary>
        private int m_delay;

        /// <summary>
        /// Counts skipped reads while reconnecting. Calls 1 to 39 return at once, and the 40th
        /// resets the count and reads.
        /// </summary>
        private int m_waiting;

        /// <summary>
        /// Owns the parsed slog contents: session heads, changed heads, access and request lists,
        /// alerts, relinquish and killed records.
        /// </summary>
        private SlogFile m_slogFile;

        /// <summary>
        /// The first list accumulates every accepted access. The second list holds only the
        /// accesses changed in the current pass and is cleared at its start.
        /// </summary>
        private List<CentralAccess> m_accessSet = new List<CentralAccess>();
        private List<CentralAccess> m_changedAccessSet = new List<CentralAccess>();

        /// <summary>
        /// The second list is replaced by the slog's request list on each successful read, then
        /// filtered in place by GroupRequests.
        /// </summary>
        private List<Request> m_requestSet = new List<Request>();
        private List<Request> m_changedRequestSet = new List<Request>();

        /// <summary>
        /// Membership checks use List.Contains and IndexOf, so a freshly built Alert finds an
        /// existing entry through Alert's own equality.
        /// </summary>
        private List<Alert> m_alertSet = new List<Alert>();

        /// <summary>
        /// User names of others whose completed STC made the local file outdated. Cleared when the
        /// current user completes an RL or STC on this local file.
        /// </summary>
        private List<string> m_pastSaveUsers = new List<string>();

        /// <summary>
        /// Number of requests with an outstanding NoMonitor alert. The shared alert entry is added
        /// when the count leaves 0 and marked Update when it returns to 0.
        /// </summary>
        private int m_numberNoMonitor;

        /// <summary>
        /// Largest RemainInterval among unfinished accesses in the current progress pass. Waiting
        /// accesses are given this value.
        /// </summary>
        private int m_longestRemain;

        /// <summary>
        /// Number of requests with an outstanding NoFile alert, kept the same way as
        /// m_numberNoMonitor.
        /// </summary>
        private int m_numberNoFile;

        /// <summary>
        /// Number of same-user sessions on other machines that are currently tracked in
        /// m_sessionHeadIDForSameuser.
        /// </summary>
        private int m_numberSameUser;

        /// <summary>
        /// Number of accesses that raised an STC waiting alert and have not yet left Waiting.
        /// </summary>
        private int m_numberSTCWaiting;

        /// <summary>
        /// True while an access by the own session is unfinished. The STC waiting alert is raised
        /// only while it is true.
        /// </summary>
        private bool m_isAccessingFile;

        /// <summary>
        /// True only while ProcessReadingSlog runs, so Refresh does not start a second background
        /// read.
        /// </summary>
        private bool m_isFirstReadingSlog;

        private bool m_isInitialized;

        /// <summary>
        /// Non-null from the start of the first background read until ProcessReadingSlog finishes
        /// and resets it.
        /// </summary>
        private Task m_readingTask;

        private CancellationTokenSource _cts;

        /// <summary>
        /// Non-history session heads keyed by UId, tracked across passes for idle counting and
        /// heartbeat checks.
        /// </summary>
        private Dictionary<string, SessionHead> m_activeSessions = new Dictionary<string, SessionHead>();

        /// <summary>
        /// Sessions that GroupRecords timed out and marked as history. Each pass checks them again
        /// and revives those that show activity.
        /// </summary>
        private List<string> m_disconnectedSessionId = new List<string>();

        /// <summary>
        /// UIds of sessions on other machines that use the same user name as the current user. Its
        /// count drives m_numberSameUser.
        /// </summary>
        private List<string> m_sessionHeadIDForSameuser = new List<string>();

    #endregion

        #region --------------------------------------------------------------- Public Properties

        public long ID { get { return m_id; } set { m_id = value; } }

        public bool IsUserChanged { get { return m_isUserChanged; } }

        public int FileNameIndex { get { return m_fileNameIndex; } set { m_fileNameIndex = value; } }

        public bool IsCFSConnected { get { return m_isCFSConnected; } set { m_isCFSConnected = value; } }

        public bool IsCFSLastTime { get { return m_isCFSLastTime; } set { m_isCFSLastTime = value; } }

        public string LocalFile { get { return m_localFile; } set { m_localFile = value; } }

        /// <summary>
        /// Read-only after construction, because the slog path and the pair file path are derived
        /// from it.
        /// </summary>
        public string CentralFile { get { return m_centralFile; } }

        public string UserName { get { return m_userName; } }

        public string OldLocalFile { get { return m_oldLocalFile; } }

        /// <summary>
        /// Setting Close releases this link's claim on its session and cancels a pending first
        /// read. Any other value is only stored.
        /// </summary>
        public RecordStatus RecordStatus
        {
            get { return m_linkStatus; }
            set
            {
                m_linkStatus = value;
                if (RecordStatus.Close == m_linkStatus)
                {
                    // A claimed session id carries a "using" suffix in the shared list. Writing
                    // back the plain id lets SetCurrentUser match it again.
                    int lastIndex = RevitSharingSet.CurrentSessions.IndexOf(m_sessionId + "using");
                    if (lastIndex != -1)
                    {
                        RevitSharingSet.CurrentSessions[lastIndex] = m_sessionId;
                    }

                    if (m_readingTask != null)
                    {
                        _cts?.Cancel();
                    }

                }

            }
        }

        public List<CentralAccess> AccessSet { get { return m_accessSet; } }

        public List<Request> RequestSet { get { return m_requestSet; } }

        public List<Alert> AlertSet { get { return m_alertSet; } }

        /// <summary>
        /// Changed access set by comparing with current access set;
        /// </summary>
        public List<CentralAccess> ChangedAccessSet { get { return m_changedAccessSet; } }

        /// <summary>
        /// Changed request set by comparing with current request set;
        /// </summary>
        public List<Request> ChangeRequestSet { get { return m_changedRequestSet; } }

        /// <summary>
        /// Both dictionaries come from m_slogFile, so they need the three-argument constructor;
        /// with the parameterless one m_slogFile is null.
        /// </summary>
        public Dictionary<string, SessionHead> SessionHeadDic { get { return m_slogFile.SessionHeadDic; } }

        public Dictionary<string, SessionHead> ChangedSessionHeadDic { get { return m_slogFile.ChangedSessionHeadDic; } }

        //New version for checking is outdated; check whole slog file; check current user's version;
        public bool IsOutDated
        {
            // Returns false when the own session is unknown or there is no local file. Otherwise,
            // with FileVersion 5 and CentralVersion 7 the result is true, and with equal versions
            // it is false.
            get
            {
                if (!SessionHeadDic.ContainsKey(m_sessionId) || String.Empty == m_localFile)
                    return false;

                if (SessionHeadDic[m_sessionId].FileVersion < m_slogFile.CentralVersion)
                    return true;

                return false;
            }
        }

        public DateTime LastSTCTime { get { return m_lastSTCTime; } }

        public List<string> PastSaveUsers { get { return m_pastSaveUsers;} }

        public string CommandGUID { get { return m_commandGUID; } }

        public List<string> SessionHeadIDsForSameuser { get { return m_sessionHeadIDForSameuser; } }

        #endregion

        #region --------------------------------------------------------------- Constructor
        /// <summary>
        /// Assigns only an ID. Without m_slogFile, members that read session heads or the slog
        /// cannot be used on this instance.
        /// </summary>
        public SharingLink()
        {
            m_id = Utility.GetNewID();
        }

        /// <summary>
        /// With central C:\p\A.rvt, the slog path becomes C:\p\A_backup\A.slog and the pair file
        /// C:\p\A_STCPairs.txt. Replace is case-sensitive and replaces every occurrence of ".rvt".
        /// </summary>
        public SharingLink(string local, string central, string commandGUID)
        {
            m_localFile = local;
            m_centralFile = central;
            m_commandGUID = commandGUID;
            m_slogPath = GetSlogPath();
            m_slogFile = new SlogFile(m_slogPath);
            m_id = Utility.GetNewID();
            m_pairFile = m_centralFile.Replace(".rvt", "_STCPairs.txt");
        }

        #endregion

        #region --------------------------------------------------------------- Public functions

        /// <summary>
        /// Refresh project monitor data and fill changed records in change sets;
        /// </summary>
        public bool Refresh()
        {
            try
            {
                // Before initialization, Refresh only makes sure one background read is running
                // and reports success at once, while the data is still empty.
                if (!m_isInitialized)
                {
                    // A task is started only when none is running and no reference to a previous
                    // one remains.
                    if (!m_isFirstReadingSlog && null == m_readingTask)
                    {
                        _cts = new CancellationTokenSource();

                        m_readingTask = Task.Factory.StartNew(
                                    () => ProcessReadingSlog(_cts.Token),
                                    _cts.Token);
                    }
                    return true;
                }

                // After initialization the status is New, so reading resumes only after something
                // sets a status other than New.
                if (RecordStatus.New != RecordStatus)
                {
                    // The change sets must be empty so that they hold only the changes of this
                    // pass. CheckAccessRecords then adds its synthesized completions before
                    // GroupAccesses merges them.
                    m_longestRemain = 0;
                    m_changedAccessSet.Clear();
                    m_changedRequestSet.Clear();
                    
                    ReadSlogFile();

                    // Progress runs after grouping, so accesses first accepted in this pass are
                    // included.
                    RefreshProgress();
                }
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stop reading and unregister the monitor from the slog file;
        /// </summary>
        public bool Close()
        {
            // The end record is written even while the background read is still stopping.
            // WriteSlogFile returns false without writing when no session has been claimed yet.
            if (m_readingTask != null)
            {
                _cts?.Cancel();
            }

            return WriteSlogFile(false);
        }

    #endregion

        #region ---------------------------------------------------------------- Helper

        /// <summary>
        /// First read of the slog, run on a background task. Whatever the outcome, including
        /// cancellation or any other exception, the link ends up initialized with status New (or
        /// Close, if it was closed meanwhile), so Refresh switches to synchronous reads on its next
        /// call.
        /// </summary>
        private void ProcessReadingSlog(CancellationToken cancellationToken)
        {
            // Set first, so a Refresh arriving during the read does not start another task.
            m_isFirstReadingSlog = true;

            try
            {
                m_longestRemain = 0;
                m_changedAccessSet.Clear();
                m_changedRequestSet.Clear();
                cancellationToken.ThrowIfCancellationRequested();

                ReadSlogFile(cancellationToken);

                RefreshProgress(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                m_isInitialized = false;
            }
            catch (Exception)
            {
            }

            // Setting the property rather than the field runs the Close handling only when the
            // value is Close; with New it just records the status. A link closed during the read
            // stays closed.
            if (RecordStatus.Close != m_linkStatus)
                RecordStatus = RecordStatus.New;
            m_isFirstReadingSlog = false;
            // Setting m_isInitialized before clearing m_readingTask means Refresh takes the
            // synchronous path from then on and never restarts the task.
            m_isInitialized = true;
            m_readingTask = null;
        }

        /// <summary>
        /// Refresh the progress of all access records;
        /// </summary>
        private void RefreshProgress(CancellationToken cancellationToken = default)
        {
            // For each unfinished access, refreshing its progress marks activity: a true result
            // resets the idle count of its session. SessionHeadDic[access.UId] finds the head
            // because GroupAccesses only accepts accesses whose UId is a known session.
            foreach (var access in AccessSet)
            {
                if (CAStatus.Cancelled != access.Status && CAStatus.Completed != access.Status && CAStatus.Failed != access.Status)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (access.RefreshProgress())
                    {
                        if (SessionHeadDic[access.UId].IdleInterval != 0)
                        {
                            SessionHeadDic[access.UId].IdleInterval = 0;
                        }
                    }
                    // Example: remaining intervals 3, 8 and 5 give m_longestRemain 8. Every
                    // Waiting access then shows 8.
                    if (access.RemainInterval > m_longestRemain)
                    {
                        m_longestRemain = access.RemainInterval;
                    }
                }
            }

            // The second pass needs the final maximum, so it cannot be merged into the first.
            // Waiting accesses, and accesses with 0 < Percent < 100, are marked Update and
            // appended; accesses at 0 or 100 percent are appended only if they are Waiting.
            foreach(var access in AccessSet)
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (CAStatus.Cancelled != access.Status && CAStatus.Completed != access.Status && CAStatus.Failed != access.Status)
                {
                    if (CAStatus.Waiting == access.Status)
                    {
                        access.RemainInterval = m_longestRemain;
                    }
                    if ((0 < access.Percent && 100 > access.Percent) || CAStatus.Waiting == access.Status)
                    {
                        access.RecordStatus = RecordStatus.Update;
                        m_changedAccessSet.Add(access);
                    }
                }
            }
        }

        private void ReadSlogFile(CancellationToken cancellationToken = default)
        {
            // While reconnecting, only every 40th call reaches the file. The other calls return
            // with nothing changed.
            if (!m_isCFSLastTime && ShareOptions.General.IsConnecting)
            {
                m_waiting++;
                if (m_waiting < 40)
                    return;
                else
                {
                    m_waiting = 0;
                }
            }

            if (File.Exists(m_slogPath))
            {
                // The slog became reachable again after the link was last disconnected, so writing
                // an end record and then a start record re-registers the monitor.
                if (!m_isCFSLastTime)
                {
                    WriteSlogFile(false);
                    WriteSlogFile(true);
                    m_isCFSConnected = true;
                }
                // A failed read leaves every set as it was for this pass.
                if (m_slogFile.ReadFile(cancellationToken))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // The order matters. GroupRecords settles the session heads and the current
                    // user before accesses and requests look them up. CheckAccessRecords feeds
                    // GroupAccesses, and the slog's requests must replace m_changedRequestSet
                    // before GroupRequests filters them.
                    GroupRecords();
                    CheckAccessRecords();
                    GroupAccesses();
                    m_changedRequestSet = m_slogFile.Requests;
                    GroupRequests();
                    CheckRelinquish();
                    GroupAlerts();

                    // Set only after all grouping, so every step of the first successful read runs
                    // as the initial pass.
                    m_isReadSuccess = true;

                    // Registration is tried again on each successful read until a start record has
                    // been written. The build number check runs only on those reads.
                    if (m_isReadSuccess && !m_isRegisterSuccess)
                    {
                        CheckReleaseNumber();
                        WriteSlogFile(true);
                    }
                }
            }
            else
            {
                // Only counted while the link was last known connected. Once disconnected, misses
                // no longer change the flag.
                if (m_isCFSLastTime)
                {
                    m_delay++;
                    if (m_delay > 10)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        m_isCFSConnected = false;
                        m_delay = 0;
                    }
                }
                // Idle counts are zeroed so that sessions are not timed out while the slog itself
                // cannot be reached.
                foreach (var key in m_activeSessions.Keys)
                {
                    m_activeSessions[key].IdleInterval = 0;
                }
            }
        }

        private void GroupRecords()
        {
            Dictionary<string, SessionHead>.KeyCollection uIDs = null;

            // The first pass walks every head. Later passes walk only the heads the slog reported
            // as changed.
            if (!m_isReadSuccess)
            {
                uIDs = SessionHeadDic.Keys;
            }
            else
            {
                uIDs = m_slogFile.ChangedSessionHeadDic.Keys;
            }

            if (null == uIDs)
            {
                return;
            }

            m_isUserChanged = false;
            List<string> removeList = new List<string>();

            foreach (string uID in uIDs)
            {
                SessionHead head = SessionHeadDic[uID];
                // Host-user, non-history heads for this local file are candidates for the current
                // session. On the first pass each one is added to the shared list unless it is
                // already present, plain or claimed.
                if (string.Compare(head.LocalPath, m_localFile, true) == 0
                    && head.IsHostUser && !head.IsHistory)
                {
                    if (!RevitSharingSet.CurrentSessions.Contains(uID)
                        && !RevitSharingSet.CurrentSessions.Contains(uID + "using") && !m_isReadSuccess)
                        RevitSharingSet.CurrentSessions.Add(uID);
                    // After the first read, a new user name on the own session is adopted and
                    // reported through IsUserChanged.
                    if (string.Compare(m_userName, head.UserName, true) != 0 && string.Compare(m_sessionId, head.UId, true) == 0
                        && m_isReadSuccess)
                    {
                        m_isUserChanged = true;
                        m_userName = head.UserName;
                    }
                }
                // This comparison is case-sensitive, unlike the one above. The own session now
                // reports another local path: with a known local file this is a rename, and the
                // status becomes Rename after the first read. With no local file the claim is
                // released instead.
                if (head.LocalPath != m_localFile && head.UId == m_sessionId)
                {
                    if (String.Empty != m_localFile)
                    {
                        if (m_isReadSuccess)
                            m_linkStatus = RecordStatus.Rename;
                        m_oldLocalFile = m_localFile;
                        m_localFile = head.LocalPath;
                    }
                    else
                    {
                        int lastIndex = RevitSharingSet.CurrentSessions.IndexOf(uID + "using");
                        if (lastIndex != -1)
                        {
                            RevitSharingSet.CurrentSessions[lastIndex] = uID;
                        }
                    }
                }

                // Non-history heads are added or refreshed in m_activeSessions. Heads that turned
                // into history are removed after the loop, where the own session also gives up its
                // claim.
                if (!head.IsHistory)
                {
                    if (!m_activeSessions.ContainsKey(uID))
                    {
                        m_activeSessions.Add(uID, head);
                    }
                    else
                    {
                        m_activeSessions[uID] = head;
                    }
                }
                else if (head.IsHistory && m_activeSessions.ContainsKey(uID))
                {
                    removeList.Add(uID);
                }
                CheckSameUsers(head);
            }

            // If the own session became history, its "using" entry is dropped and SetCurrentUser
            // tries to claim another matching session.
            foreach (string uID in removeList)
            {
                m_activeSessions.Remove(uID);
                if (string.Compare(m_sessionId, uID, true) == 0 && RevitSharingSet.CurrentSessions.Contains(uID + "using"))
                {
                    RevitSharingSet.CurrentSessions.Remove(uID + "using");
                    SetCurrentUser();
                }
            }

            removeList.Clear();

            uIDs = m_activeSessions.Keys;
            foreach (string uID in uIDs)
            {
                SessionHead head = m_activeSessions[uID];
                // Each heartbeat file is created once per head, named by head.Timer, in the fixed
                // temp subfolder beside the central file.
                if (null == head.HeartBeat)
                {
                    string gatheringDir = Path.GetDirectoryName(m_centralFile) + Path.DirectorySeparatorChar + "Revit_temp" + Path.DirectorySeparatorChar;
                    string beatFile = gatheringDir + head.Timer;
                    head.HeartBeat = new HeartBeatFile(beatFile);
                }

                // IdleInterval counts passes in which the slog did not list this session as
                // active.
                if (!m_slogFile.ActiveUID.Contains(uID))
                {
                    head.IdleInterval++;
                }
                else
                {
                    head.IdleInterval = 0;
                }

                // Liveness is judged only while the slog exists: a missing heartbeat file resets
                // the tracker, and a file that stopped updating means not live. When the slog is
                // missing, every session counts as live.
                if (!File.Exists(head.HeartBeat.Path) && File.Exists(m_slogPath))
                {
                    head.IsHeartLive = false;
                    head.HeartBeat.Reset();
                }
                else if (File.Exists(m_slogPath) && !head.HeartBeat.CheckBeatUpdate())
                {
                    head.IsHeartLive = false;
                }
                else
                {
                    head.IsHeartLive = true;
                }


                // A session is dropped when it is not live, has been idle longer than
                // WaitingLimit, and is not already in the list. Example: with WaitingLimit 5, idle
                // 6 and a stale heartbeat, it is dropped.
                if (!head.IsHeartLive && ShareOptions.General.WaitingLimit < head.IdleInterval
                     && !m_disconnectedSessionId.Contains(uID))
                {
                    m_disconnectedSessionId.Add(uID);
                    if (RevitSharingSet.CurrentSessions.Contains(uID))
                    {
                        RevitSharingSet.CurrentSessions.Remove(uID);
                    }
                    // If the own session times out and no other session can be claimed, the head
                    // is skipped and stays active and unmarked, although its id stays in the
                    // disconnected list.
                    if (string.Compare(m_sessionId, uID, true) == 0 && RevitSharingSet.CurrentSessions.Contains(uID + "using"))
                    {
                        RevitSharingSet.CurrentSessions.Remove(uID + "using");
                        if (!SetCurrentUser())
                        {
                            continue;
                        }
                    }

                    // Marking it as history, and recording it in ChangedSessionHeadDic, lets
                    // consumers of the changed heads see the disconnection.
                    head.IsHistory = true;
                    head.IsMonitorOpen = false;
                    removeList.Add(uID);
                    CheckSameUsers(head);
                    if (m_slogFile.ChangedSessionHeadDic.ContainsKey(uID))
                    {
                        m_slogFile.ChangedSessionHeadDic[uID].IsHistory = true;
                        m_slogFile.ChangedSessionHeadDic[uID].IsMonitorOpen = false;
                    }
                    else
                        m_slogFile.ChangedSessionHeadDic.Add(uID, head);
                }
            }

            // Removal waits until here because the loop above enumerates m_activeSessions.Keys,
            // and changing the dictionary during that loop would throw.
            foreach (string uID in removeList)
            {
                m_activeSessions.Remove(uID);
            }

            // Each id in m_disconnectedSessionId came from m_activeSessions, so its head already
            // has a HeartBeat. A session counts as revived when the slog lists it as active or its
            // heartbeat updated.
            List<string> restoreClosableSession = new List<string>();
            foreach (string uID in m_disconnectedSessionId)
            {
                SessionHead head = SessionHeadDic[uID];
                if (m_slogFile.ActiveUID.Contains(uID) || (File.Exists(head.HeartBeat.Path) && head.HeartBeat.CheckBeatUpdate()))
                {
                    if (!RevitSharingSet.CurrentSessions.Contains(uID)&& 
                        !RevitSharingSet.CurrentSessions.Contains(uID+"using") && string.Compare(head.LocalPath, m_localFile, true) == 0 
                        && head.IsHostUser)
                    {
                        RevitSharingSet.CurrentSessions.Add(uID);
                        SetCurrentUser();
                    }
                    // When the revived session is the current user, an end record followed by a
                    // start record re-registers the monitor.
                    if(SessionHeadDic[uID].IsCurrentUser)
                    {

                        WriteSlogFile(false);
                        WriteSlogFile(true);
                    }
                    SessionHeadDic[uID].IsHeartLive = true;
                    SessionHeadDic[uID].IsHistory = false;
                    SessionHeadDic[uID].IdleInterval = 0;

                    if(!ChangedSessionHeadDic.ContainsKey(uID))
                        ChangedSessionHeadDic.Add(uID, SessionHeadDic[uID]);

                    if (!m_activeSessions.ContainsKey(uID))
                    {
                        m_activeSessions.Add(uID, SessionHeadDic[uID]);
                    }
                    CheckSameUsers(head);
                    restoreClosableSession.Add(uID);
                }
            }

            // Ids are removed after the loop because the loop enumerates m_disconnectedSessionId
            // itself.
            foreach (string uID in restoreClosableSession)
            {
                m_disconnectedSessionId.Remove(uID);
            }

            // On the first pass the current user is chosen once all candidate ids are in the
            // shared list.
            if (!m_isReadSuccess)
            {
                SetCurrentUser();
            }
        }

        private void GroupAlerts()
        {
            var changedAlerts = m_slogFile.Alerts;
            if (null == m_alertSet || null == changedAlerts)
                return;


            string summarys = string.Empty;
            string details = string.Empty;

            // A crash alert only ends the session it names. An invalid slog header alert gets
            // localized text and is merged into m_alertSet, where a duplicate only updates the
            // status of the stored entry.
            foreach (Alert alert in changedAlerts)
            {
                switch (alert.Type)
                {
                    case AlertType.Crash:
                        if (SessionHeadDic.ContainsKey(alert.UId))
                        {
                            SessionHeadDic[alert.UId].IsHistory = true;
                            SessionHeadDic[alert.UId].IsMonitorOpen = false;
                            if (!m_isReadSuccess)
                                continue;
                        }
                        break;
                    case AlertType.InvalidSlogHeader:
                        alert.ShortString = Resources.SlogIsInvalidSummary;
                        alert.DetailString = Resources.SlogIsInvalidDetail;
                        if (!m_alertSet.Contains(alert))
                        {
                            m_alertSet.Add(alert);
                        }
                        else
                        {
                            m_alertSet[m_alertSet.IndexOf(alert)].Status = alert.Status;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Group access records by comparing records in recordSet with current sets;
        /// </summary>
        private void GroupAccesses()
        {
            var changedAccesses = m_slogFile.CentralAccess;
            if (null == m_records || null == changedAccesses)
                return;

            // The completions synthesized by CheckAccessRecords are appended to the slog's own
            // list, so they pass through the same merge as records read from the file.
            changedAccesses.AddRange(m_changedAccessSet);
            foreach (CentralAccess tempAccess in changedAccesses)
            {
                // A record not found in m_accessSet is new. New records with ID 0 or an unknown
                // session are skipped entirely and do not reach the change set.
                if (!tempAccess.UpdateFromList(m_accessSet, false))//New record; never appear before;
                {
                    if (0 == tempAccess.ID || !m_slogFile.SessionHeadDic.ContainsKey(tempAccess.UId))
                        continue;

                    tempAccess.UserName = m_slogFile.SessionHeadDic[tempAccess.UId].UserName;
                    if (CAAction.STC == tempAccess.Action)
                    {
                        SessionHeadDic[tempAccess.UId].HasSTCAction = true;
                    }

                    // Every new access records whether the pair file exists at the moment it is
                    // accepted.
                    tempAccess.HasSTCPair = File.Exists(m_pairFile) ? true : false;

                    m_accessSet.Add(tempAccess);
                }

                // A bare progress file name is made absolute under the temp subfolder of the
                // central file. A name that already contains a separator, or an empty name, is
                // left unchanged.
                if (!tempAccess.ProgressPath.Contains(Path.DirectorySeparatorChar.ToString()) && string.Empty != tempAccess.ProgressPath)
                {
                    string gatheringDir = Path.GetDirectoryName(m_centralFile) + Path.DirectorySeparatorChar + "Revit_temp" + Path.DirectorySeparatorChar;
                    string progressPath = gatheringDir + tempAccess.ProgressPath;
                    tempAccess.ProgressPath = progressPath;
                }

                // Change set entries are matched by equality, so a record seen twice in one pass
                // replaces its earlier entry.
                if (!m_changedAccessSet.Contains(tempAccess))
                {
                    m_changedAccessSet.Add(tempAccess);
                }
                else
                {
                    m_changedAccessSet[m_changedAccessSet.IndexOf(tempAccess)] = tempAccess;
                }

                if (CAStatus.Completed == tempAccess.Status)
                {
                    if (CAAction.Open == tempAccess.Action || CAAction.STC == tempAccess.Action || CAAction.RL == tempAccess.Action)
                    {
                        if (SessionHeadDic.ContainsKey(tempAccess.UId))
                        {
                            SessionHeadDic[tempAccess.UId].LastCATime = tempAccess.Time;
                        }
                    }
                }


                // An access that raised a waiting alert and has left Waiting lowers the count.
                // Example: two waiting accesses give a count of 2; the first to finish brings it
                // to 1, the second to 0, and only then is the shared alert marked Update.
                if (CAStatus.Waiting != tempAccess.Status && tempAccess.HasAlert && 0 < m_numberSTCWaiting)
                {
                    m_numberSTCWaiting--;
                    Alert alert = new Alert(Resources.AccessWaitingSummary, Resources.AccessWaitingDetail);
                    alert.Type = AlertType.STCWaiting;
                    alert.IsNotice = true;
                    if( m_alertSet.Contains(alert) && 0 == m_numberSTCWaiting)
                    {
                        m_alertSet[m_alertSet.IndexOf(alert)].Status = RecordStatus.Update;
                    }
                    tempAccess.HasAlert = false;
                    BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.STCWaiting, tempAccess.ID);
                }

                // A completed STC from another session by a different user, or on a different
                // local file, makes this local file outdated. The saver is recorded and notified
                // after the first read.
                bool isSameUser = string.Compare(m_sessionId, tempAccess.UId, true) == 0;
                if (!isSameUser && CAAction.STC == tempAccess.Action && CAStatus.Completed == tempAccess.Status)
                {
                    if (string.Compare(m_userName, tempAccess.UserName, true) != 0 || string.Compare(m_localFile, SessionHeadDic[tempAccess.UId].LocalPath, true) != 0)
                    {
                        if (!m_pastSaveUsers.Contains(tempAccess.UserName))
                        {
                            m_pastSaveUsers.Add(tempAccess.UserName);
                        }
                        if (m_isReadSuccess)
                        {
                            RaiseBalloon(tempAccess);
                        }
                    }
                }

                // For accesses by the current user name: a finished RL or STC on this local file
                // clears the past savers; a finished access of the own session ends
                // m_isAccessingFile; and a completed STC stores its end time. Unfinished accesses
                // set the opposite state.
                if (string.Compare(m_userName, tempAccess.UserName, true) == 0)
                {
                    if (CAStatus.Completed == tempAccess.Status || CAStatus.Failed == tempAccess.Status
                        || CAStatus.Cancelled == tempAccess.Status)
                    {
                        if (string.Compare(m_localFile, SessionHeadDic[tempAccess.UId].LocalPath, true) == 0 && CAStatus.Completed == tempAccess.Status)
                        {
                            if (CAAction.RL == tempAccess.Action || CAAction.STC == tempAccess.Action)
                            {
                                m_pastSaveUsers.Clear();
                            }
                        }
                        if (isSameUser)
                        {
                            m_isAccessingFile = false;

                            if (m_isReadSuccess)
                            {
                                RaiseBalloon(tempAccess);
                            }
                        }
                        if (CAStatus.Completed == tempAccess.Status && CAAction.STC == tempAccess.Action && string.Compare(m_localFile, SessionHeadDic[tempAccess.UId].LocalPath, true) == 0)
                        {
                            m_lastSTCTime = tempAccess.EndDateTime;
                        }
                    }
                    else
                    {
                        if (isSameUser)
                        {
                            m_isAccessingFile = true;
                        }
                        if (CAAction.STC == tempAccess.Action)
                        {
                            m_lastSTCTime = DateTime.MinValue;
                        }
                    }
                }

                // Raised only after the first read and while the own session is accessing.
                // HasAlert makes each access count once, and the shared alert entry is added or
                // reopened only when the count leaves 0.
                if (CAStatus.Waiting == tempAccess.Status && !tempAccess.HasAlert && m_isReadSuccess && m_isAccessingFile)
                {
                    Alert alert = new Alert(Resources.AccessWaitingSummary, Resources.AccessWaitingDetail);
                    alert.IsNotice = true;
                    alert.Type = AlertType.STCWaiting;
                    if (0 == m_numberSTCWaiting)
                    {
                        if (!m_alertSet.Contains(alert))
                        {
                            m_alertSet.Add(alert);
                        }
                        else
                        {
                            m_alertSet[m_alertSet.IndexOf(alert)].Status = RecordStatus.New;
                        }
                    }

                    ++m_numberSTCWaiting;
                    tempAccess.HasAlert = true;

                    RaiseBalloon(tempAccess);

                }
            }

            // A completed STC access cannot be registered once the STC completes,
            // so the past save users are gathered from the session versions here;
            if (!m_isReadSuccess && SessionHeadDic.ContainsKey(m_sessionId))
            {
                m_pastSaveUsers.Clear();
                // Example: own FileVersion 4; a head with FileVersion 6 and an STC action adds its
                // user, and so does a head with an empty LocalPath and CentralFileVersion 5.
                int fileVersion = SessionHeadDic[m_sessionId].FileVersion;
                foreach (string uid in SessionHeadDic.Keys)
                {
                    if (SessionHeadDic[uid].FileVersion > fileVersion || ((SessionHeadDic[uid].CentralFileVersion > fileVersion) && string.Empty == SessionHeadDic[uid].LocalPath))
                    {
                        if (!m_pastSaveUsers.Contains(SessionHeadDic[uid].UserName) && SessionHeadDic[uid].HasSTCAction)
                        {
                            m_pastSaveUsers.Add(SessionHeadDic[uid].UserName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Group request records by comparing records in recordSet with current sets;
        /// </summary>
        private void GroupRequests()
        {
            var changedRequests = m_changedRequestSet;
            if (null == m_records || null == changedRequests)
                return;

            // The index advances by hand because some branches remove the current item, which
            // shifts the later items down.
            for (int i = 0; i < changedRequests.Count; )
            {
                Request request = changedRequests[i];

                // Example: local D:\w\A_user.rvt gives WorkedFileName "A_user.RVT". Without a
                // local file the central file's name is used.
                if (string.Empty == LocalFile)
                    request.WorkedFileName = Path.GetFileNameWithoutExtension(CentralFile) + ".RVT";
                else
                    request.WorkedFileName = Path.GetFileNameWithoutExtension(LocalFile) + ".RVT";

                // Closed requests stay in the change set but are not merged again.
                if (RecordStatus.Close == request.RecordStatus)                   
                {
                    i++;
                    continue;
                }

                // The result decides whether the request is treated as new or as an update of one
                // already in m_requestSet.
                bool isRecordExist = request.UpdateFromList(m_requestSet);

                // For redirects, a recipient who is the current user sees a pending text while the
                // request has a single status. A request that involves the current user neither as
                // recipient nor as sender is closed.
                if(ERStatus.Redirected == request.Status || (ERStatus.Granted == request.Status && request.HasRedirect))
                {
                    if (request.ContainUser(m_userName))
                    {
                        if (1 == request.StatusList.Count)
                        {
                            request.StatusString = Resources.RequestPend;
                        }
                    }
                    else if (string.Compare(request.Sender, m_userName, true) != 0)
                    {
                        request.RecordStatus = RecordStatus.Close;
                    }
                }

                // IsInSession records whether the request first appeared after the first read. A
                // request from an unknown session stays in the change set but is not accepted into
                // m_requestSet.
                if (!isRecordExist)
                {
                    request.IsInSession = m_isReadSuccess;

                    if (ERStatus.Pending == request.Status && RecordStatus.Open == request.RecordStatus)
                        request.RecordStatus = RecordStatus.New;
                    if (!SessionHeadDic.ContainsKey(request.UId))
                    {
                        i++;
                        continue;
                    }
                    else
                    {

                        m_requestSet.Add(request);

                        if (m_isReadSuccess)
                        {
                            RaiseBalloon(request);
                        }

                        i++;
                    }
                }
                else if (RecordStatus.Open == request.RecordStatus)
                {
                    changedRequests.Remove(request);
                }
                else
                {
                    i++;
                    // Known requests that reached a final or redirected state notify the current
                    // user after the first read.
                    if (ERStatus.Denied == request.Status || ERStatus.FullGranted == request.Status || ERStatus.Retract == request.Status
                        || (ERStatus.Granted == request.Status && request.HasRedirect) || ERStatus.Redirected == request.Status)
                    {
                        if (m_isReadSuccess)
                        {
                            RaiseBalloon(request);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notifications depend on the request state and the current user's role. Final grants or
        /// denials go to the sender, while other users close their new-request balloon. New and
        /// redirected requests go to recipients. A retraction replaces a recipient's balloon with a
        /// notice. OutDate adds nothing.
        /// </summary>
        private void RaiseBalloon(Request request)
        {
            if (!m_isReadSuccess)
                return;

            string localFile = Path.GetFileNameWithoutExtension(m_localFile);

            if (string.Empty == localFile)
                localFile = Path.GetFileNameWithoutExtension(m_centralFile);

            string format = string.Empty;
            string message = string.Empty;
            BalloonMessageType type = BalloonMessageType.Unknown;
            BalloonMessageRecord record = null;

            switch (request.Status)
            {
                case ERStatus.FullGranted:
                    type = BalloonMessageType.GrantedOrDenied;
                    format = Resources.BalloonRequestGrant;
                    message = string.Format(format, request.UserString, localFile);
                    if (string.Compare(request.Sender, m_userName, true) == 0)
                        record = new BalloonMessageRecord(type, null, message, string.Empty, string.Empty, request.ID);
                    else
                        BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.GetRequest, request.ID);
                    break;

                case ERStatus.Denied:
                    type = BalloonMessageType.GrantedOrDenied;
                    format = Resources.BalloonRequestDeny;
                    // The first status marked Denied names the denying user. When there is none,
                    // the name stays empty.
                    string denyUser = string.Empty;
                    foreach (var status in request.StatusList)
                    {
                        if (ERStatus.Denied == status.Status)
                        {
                            denyUser = status.User;
                            break;
                        }
                    }
                    message = string.Format(format, localFile, denyUser);
                    if (string.Compare(request.Sender, m_userName, true) == 0)
                        record = new BalloonMessageRecord(type, Resources.AlertFailure_24x24, message, string.Empty, string.Empty, request.ID);
                    else
                        BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.GetRequest, request.ID);
                    break;

                case ERStatus.Pending:
                case ERStatus.Redirected:
                    type = BalloonMessageType.GetRequest;
                    format = Resources.BalloonRequestNew;
                    message = string.Format(format, request.Sender, localFile);
                    if (request.ContainUser(m_userName))
                    {
                        record = new BalloonMessageRecord(type, null, message, string.Empty, string.Empty, request.ID);
                    }
                    break;

                case ERStatus.Retract:
                    if (request.ContainUser(m_userName))
                    {
                        BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.GetRequest, request.ID);
                        type = BalloonMessageType.GrantedOrDenied;
                        format = Resources.BalloonRequestRetract;
                        message = string.Format(format, request.Sender, localFile);
                        record = new BalloonMessageRecord(type, null, message, string.Empty, string.Empty, request.ID);
                    }
                    break;

                case ERStatus.Granted:
                    if (request.ContainUser(m_userName) && request.HasRedirect)
                    {
                        type = BalloonMessageType.GetRequest;
                        format = Resources.BalloonRequestNew;
                        message = string.Format(format, request.Sender, localFile);
                        if (request.ContainUser(m_userName))
                        {
                            record = new BalloonMessageRecord(type, null, message, string.Empty, string.Empty, request.ID);
                        }
                    }
                    break;
                    
                case ERStatus.OutDate:
                    return;
            }

            if (null != record)
            {
                BalloonMessagesDlg.AddWarningRecord(record);
            }
        }

        /// <summary>
        /// An empty usersNoFile gives a NoMonitor balloon and any other value gives a NoFile
        /// balloon. The names themselves are not put into the record.
        /// </summary>
        private void RaiseBalloon(Request request, string usersNoFile)
        {
            if (!m_isReadSuccess)
                return;

            string details = string.Empty;
            string message = string.Empty;
            BalloonMessageType type = BalloonMessageType.Unknown;
            BalloonMessageRecord record = null;

            System.Drawing.Bitmap displayBitmap = Resources.Notify_24x24;

            if (string.Empty == usersNoFile)
            {
                type = BalloonMessageType.NoMonitor;

                record = new BalloonMessageRecord(type, displayBitmap, Resources.NoMonitorSummary, Resources.NoMonitorDetail, string.Empty, request.ID);
            }
            else
            {
                type = BalloonMessageType.NoFile;
                details = Resources.NoFileDetail;
                record = new BalloonMessageRecord(type, displayBitmap, Resources.NoFileSummary, details, string.Empty, request.ID);
            }

            BalloonMessagesDlg.AddWarningRecord(record);
        }

        /// <summary>
        /// Raise warning message for new appeared access from others;
        /// </summary>
        /// <param name="access"></param>
        private void RaiseBalloon(CentralAccess access)
        {
            // A Waiting access always gets an STC waiting balloon. Another session's completed STC
            // gets a central-file-updated balloon. Failed RL, STC or Open accesses, and completed
            // RL or STC accesses, get outcome balloons; any other combination leaves type Unknown
            // and adds nothing.
            if (!m_isReadSuccess)
                return;

            BalloonMessageType type = BalloonMessageType.Unknown;
            BalloonMessageRecord record = null;

            string localFile = Path.GetFileNameWithoutExtension(m_centralFile);
            string message = string.Empty;

            if (CAStatus.Waiting == access.Status)
            {
                type = BalloonMessageType.STCWaiting;
                record = new BalloonMessageRecord(type, Resources.Notify_24x24, Resources.AccessWaitingSummary, Resources.AccessWaitingDetail, access.UId, access.ID);
                BalloonMessagesDlg.AddWarningRecord(record);

                return;
            }

            if (string.Compare(m_sessionId, access.UId, true) != 0 && CAAction.STC == access.Action && CAStatus.Completed == access.Status)
            {
                string localFileName = Path.GetFileNameWithoutExtension(m_localFile);
                if (string.Empty == localFileName)
                {
                    return;
                }
                type = BalloonMessageType.CentralFileUpdated;
                string msg = string.Empty;
                // Past savers are joined with CommaSpace. Example: "a" and "b" give "a" +
                // CommaSpace + "b"; with no savers the name part is empty.
                for (int i = 0; i < m_pastSaveUsers.Count; i++)
                {
                    if (string.Empty == msg)
                    {
                        msg = m_pastSaveUsers[i];
                    }
                    else
                    {
                        msg = msg + Resources.CommaSpace + m_pastSaveUsers[i];
                    }
                }
                message = string.Format(Resources.BalloonLocalOutdate, localFileName, msg);
                record = new BalloonMessageRecord(type, Resources.FileUpdated_24x24, Resources.BalloonCentralFileUpdated, message, access.UId, access.ID);
                BalloonMessagesDlg.AddWarningRecord(record);

                return;
            }

            if (CAStatus.Failed == access.Status)
            {
                switch (access.Action)
                {
                    case CAAction.RL:
                        type = BalloonMessageType.RLFailed;
                        message = string.Format(Resources.BalloonRLFailed, localFile);
                        break;
                    case CAAction.STC:
                        type = BalloonMessageType.STCFailed;
                        message = string.Format(Resources.BalloonSTCFailed, localFile);
                        break;
                    case CAAction.Open:
                        type = BalloonMessageType.OpenFailed;
                        message = string.Format(Resources.BalloonOpenFailed, localFile);
                        break;
                    default:
                        type = BalloonMessageType.Unknown;
                        break;
                }

                // Only a failed STC carries the IgnoreSaveLocal detail text.
                if (CAAction.STC == access.Action)
                {
                    record = new BalloonMessageRecord(type, Resources.AlertFailure_24x24, message, Resources.IgnoreSaveLocal, access.UId, access.ID);
                }
                else
                {
                    record = new BalloonMessageRecord(type, Resources.AlertFailure_24x24, message, string.Empty, access.UId, access.ID);
                }
            }
            else if (CAStatus.Completed == access.Status)
            {
                switch (access.Action)
                {
                    case CAAction.RL:
                        type = BalloonMessageType.RLCompleted;
                        message = string.Format(Resources.BalloonRLComplete, localFile);
                        break;
                    case CAAction.STC:
                        type = BalloonMessageType.STCCompleted;
                        message = string.Format(Resources.BalloonSTCcomplete, localFile);
                        break;
                    default:
                        type = BalloonMessageType.Unknown;
                        break;
                }

                if (access.HasSaveLocal)
                {
                    string file = Path.GetFileNameWithoutExtension(m_localFile);
                    string detail = string.Format(Resources.BalloonSaveLocalComplete, file);

                    record = new BalloonMessageRecord(type, null, message, detail, access.UId, access.ID);
                }
                else
                {
                    record = new BalloonMessageRecord(type, null, message, string.Empty, access.UId, access.ID);
                }

            }

            if (BalloonMessageType.Unknown == type)
            {
                return;
            }

            BalloonMessagesDlg.AddWarningRecord(record);
        }

        /// <summary>
        /// Writes one monitor record, a start record when isRegister is true and an end record
        /// otherwise. m_isRegisterSuccess follows the outcome of the last registering call only,
        /// and ReadSlogFile uses it to decide whether to register again.
        /// </summary>
        private bool WriteSlogFile(bool isRegister)
        {
            if (string.Empty == m_monitorNumber)
            {
                if (string.Empty != m_sessionId)
                {
                    m_monitorNumber = "$" + m_sessionId;
                }
                else
                {
                    if(isRegister)
                        m_isRegisterSuccess = false;
                    return false;
                }
            }

            // The host name is resolved through DNS, which can throw. That exception reaches the
            // caller; Refresh catches it, Close does not.
            string hostName = Dns.GetHostName();
            hostName = Dns.GetHostEntry(hostName).HostName;
            string tag = (isRegister ? SlogRecord.StartTag : SlogRecord.EndTag);
            // The leading line break puts the record on a line of its own in the slog.
            SlogRecord record = new SlogRecord("\r\n" + m_monitorNumber, DateTime.Now, tag, SlogRecord.MonitorTag + hostName);
            ArrayList records = new ArrayList();
            records.Add(record);

            bool result =  m_slogFile.WriteFile(records);

            if( result && isRegister)
            {
                m_isRegisterSuccess = true;
            }
            else if(isRegister)
            {
                m_isRegisterSuccess = false;
            }

            return result;
        }

        public void WriteCloseSession()
        {
            // Unlike WriteSlogFile, this builds its key straight from the session id, with the end
            // and monitor tags combined into one tag.
            var tag = SlogRecord.EndTag + SlogRecord.MonitorTag;
            var message = "Session"; //Ignore localized since I don't know the reader's language
            SlogRecord record = new SlogRecord("\r\n" + "$" + m_sessionId, DateTime.Now, tag, message);
            ArrayList records = new ArrayList();
            records.Add(record);

            m_slogFile.WriteFile(records);
        }

        public override bool Equals(object destination)
        {
            SharingLink dest = destination as SharingLink;
            if (null == dest)
                return false;

            // Paths match ignoring case. The command GUID must match with case.
            bool isEqual = string.Compare(m_localFile, dest.m_localFile, true) == 0
                && string.Compare(m_centralFile, dest.m_centralFile, true) == 0
                && string.Compare(m_commandGUID, dest.m_commandGUID) == 0;


            return isEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Refresh slog path;
        /// </summary>
        private string GetSlogPath()
        {
            // Example: central C:\p\A.rvt gives C:\p\A_backup\A.slog. A null central path, or a
            // path rejected by the Path methods, gives an empty string.
            string path = string.Empty;

            if (null == m_centralFile)
                return path;

            try
            {
                string dir = Path.GetDirectoryName(m_centralFile) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(m_centralFile) + "_backup" + Path.DirectorySeparatorChar;
                string filePath = Path.ChangeExtension(Path.GetFileName(m_centralFile), "slog");
                path = dir + filePath;
                return path;
            }
            catch (Exception)
            {
                return path;
            }
        }

        /// <summary>
        /// False until a start record has been written, so the first successful read registers the
        /// monitor.
        /// </summary>
        private bool m_isRegisterSuccess;

        /// <summary>
        /// Check the relinquish time and revoke the status of users;
        /// </summary>
        private void CheckRelinquish()
        {
            List<Request> changedList = new List<Request>();
            bool isChanged = false;
            // A relinquish record newer than a request grants the relinquishing user's status on
            // it, with both times shifted by their sessions' bias. Example: statuses u1 Granted
            // and u2 Pending, where u2 relinquishes, give 2 of 2 granted and the request becomes
            // FullGranted; 1 of 2 would leave it Granted.
            foreach (RelinquishRecord record in m_slogFile.RelinquishRecords)
            {
                // During the first read the slog's change set is the only request list, so both
                // loops use it until m_requestSet has been built.
                List<Request> requests = m_isReadSuccess ? m_requestSet : m_changedRequestSet;
                foreach (Request request in requests)
                {
                    DateTime recordUtcTime = GetUTCTime(record.UID, record.Time);
                    DateTime requestUtcTime = GetUTCTime(request.UId, request.Time);
                    if (0 < DateTime.Compare(recordUtcTime, requestUtcTime) && RecordStatus.Close != request.RecordStatus)
                    {
                        string user = record.User;
                        if (request.ContainUser(user))
                        {
                            if (ERStatus.Pending == request.Status || ERStatus.Granted == request.Status || ERStatus.Redirected == request.Status)
                            {
                                int numGranted = 0;
                                bool isStatusChanged = false;
                                foreach (var status in request.StatusList)
                                {
                                    if (string.Compare(status.User, user, true) == 0)
                                    {
                                        status.Status = ERStatus.Granted;
                                        isStatusChanged = true;
                                    }
                                    if (ERStatus.Granted == status.Status)
                                    {
                                        ++numGranted;
                                    }
                                }
                                if (isStatusChanged)
                                {
                                    if (numGranted == request.StatusList.Count)
                                    {
                                        request.Status = ERStatus.FullGranted;
                                    }
                                    else
                                    {
                                        request.Status = ERStatus.Granted;
                                    }
                                    request.RecordStatus = RecordStatus.Update;
                                    changedList.Add(request);
                                    isChanged = true;
                                }
                            }
                        }
                    }
                }
            }

            // A killed record newer than the request closes a pending, granted or redirected
            // request in which the killed user is a recipient or the sender. These times are
            // compared without bias.
            foreach (RelinquishRecord record in m_slogFile.KilledRecords)
            {
                List<Request> requests = m_isReadSuccess ? m_requestSet : m_changedRequestSet;
                foreach (Request request in requests)
                {
                    if (0 < DateTime.Compare(record.Time, request.Time))
                    {
                        string user = record.User;
                        if (request.ContainUser(user) || string.Compare(request.Sender, user, true) == 0)
                        {
                            if (ERStatus.Pending == request.Status || ERStatus.Granted == request.Status || ERStatus.Redirected == request.Status)
                            {
                                request.RecordStatus = RecordStatus.Close;
                                changedList.Add(request);
                                isChanged = true;
                            }
                        }
                    }
                }
            }

            if (!isChanged)
                return;

            // Each changed request gets a refreshed status text, its alert checks, a balloon, and
            // one entry in the change set.
            foreach (Request request in changedList)
            {
                request.UpdateStatusString();
                CheckRequestUsers(request, true);
                RaiseBalloon(request);
                if (!m_changedRequestSet.Contains(request))
                {
                    m_changedRequestSet.Add(request);
                }
                else
                {
                    m_changedRequestSet[m_changedRequestSet.IndexOf(request)] = request;
                }
            }
        }

        public void CheckRequestUsers(Request request, bool isForAlert)
        {
            bool isOpen = false;
            bool isWork = false;
            string usersNoFile = string.Empty;

            // IsWork means the sender and every recipient have a non-history session on this
            // central path, compared with case. IsMonitorOpen also requires an open monitor.
            // Example: an active sender and a recipient u2 with no session give IsWork false and
            // usersNoFile "u2".
            foreach (string uid in SessionHeadDic.Keys)
            {
                var head = SessionHeadDic[uid];
                if (string.Compare(head.UserName, request.Sender, true) == 0 && m_centralFile == head.CentralPath)
                {
                    if (!head.IsHistory)
                    {
                        isOpen = isOpen || head.IsMonitorOpen;
                    }
                    isWork = isWork || !head.IsHistory;
                }
            }

            request.IsMonitorOpen = isOpen;
            request.IsWork = isWork;

            foreach (var status in request.StatusList)
            {
                isOpen = false;
                isWork = false;
                foreach (string uid in SessionHeadDic.Keys)
                {
                    var head = SessionHeadDic[uid];
                    if (string.Compare(head.UserName, status.User, true) == 0 && m_centralFile == head.CentralPath)
                    {
                        if (!head.IsHistory)
                        {
                            isOpen = isOpen || head.IsMonitorOpen;
                        }
                        isWork = isWork || !head.IsHistory;
                    }
                }
                if (!isWork)
                {
                    if (string.Empty != usersNoFile)
                    {
                        usersNoFile += Resources.CommaSpace;
                    }
                    usersNoFile += status.User;
                }

                request.IsMonitorOpen = request.IsMonitorOpen && isOpen;
                request.IsWork = request.IsWork && isWork;
            }

            // Promotion needs IsWork, so the NoFile branch below, which needs !IsWork, fires only
            // for a request that was already in session on entry.
            if (!request.IsInSession && request.IsMonitorOpen && request.IsWork)
            {
                request.IsInSession = true;
            }

            // Alerts are kept only for requests in which the current user is the sender or a
            // recipient.
            if (string.Compare(m_userName, request.Sender, true) != 0 && !request.ContainUser(m_userName))
                return;


            Alert alertNoFile = new Alert(Resources.NoFileSummary, Resources.NoFileDetail);
            alertNoFile.IsNotice = true;
            alertNoFile.Type = AlertType.NoFile;

            Alert alertNoMonitor = new Alert(Resources.NoMonitorSummary, Resources.NoMonitorDetail);
            alertNoMonitor.IsNotice = true;
            alertNoMonitor.Type = AlertType.NoMonitor;


            // A NoFile alert ends when the request is final or closed, or when everyone works
            // again. The shared entry is marked Update when the last one ends.
            if ((request.HasAlertNoFile && (ERStatus.Denied == request.Status || ERStatus.FullGranted == request.Status || ERStatus.Retract == request.Status
                    || RecordStatus.Close == request.RecordStatus))
                    || (request.HasAlertNoFile && request.IsWork)) 
            {
                if (m_numberNoFile > 0)
                {
                    alertNoFile.Status = RecordStatus.Update;
                    --m_numberNoFile;
                    if (0 == m_numberNoFile && m_alertSet.Contains(alertNoFile))
                    {
                        m_alertSet[m_alertSet.IndexOf(alertNoFile)].Status = alertNoFile.Status;
                    }
                    BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.NoFile, request.ID);
                    request.HasAlertNoFile = false;
                }
            }
            else if (!request.HasAlertNoFile && !request.IsWork && isForAlert && request.IsInSession)
            {
                if (ERStatus.Pending == request.Status || ERStatus.Redirected == request.Status || ERStatus.Granted == request.Status)
                {
                    if (string.Compare(m_userName, request.Sender, true) == 0)
                    {
                        if (0 == m_numberNoFile)
                        {
                            if (!m_alertSet.Contains(alertNoFile))
                            {
                                m_alertSet.Add(alertNoFile);
                            }
                            else
                            {
                                m_alertSet[m_alertSet.IndexOf(alertNoFile)].Status = alertNoFile.Status;
                            }
                        }

                        ++m_numberNoFile;
                        RaiseBalloon(request, usersNoFile);

                        request.HasAlertNoFile = true;
                    }
                }
            }

            // A NoMonitor alert ends on a final or closed request, when the monitors are open, or
            // when someone no longer works. It is raised only after the first read, while everyone
            // works and some monitor is closed.
            if ((request.HasAlertNoMonitor && (ERStatus.Denied == request.Status || ERStatus.FullGranted == request.Status || ERStatus.Retract == request.Status
                        || RecordStatus.Close == request.RecordStatus))
                        || (request.HasAlertNoMonitor && request.IsMonitorOpen) || (request.HasAlertNoMonitor && !request.IsWork))
            {
                if (m_numberNoMonitor > 0)
                {
                    alertNoMonitor.Status = RecordStatus.Update;
                    --m_numberNoMonitor;
                    if (0 == m_numberNoMonitor && m_alertSet.Contains(alertNoMonitor))
                    {
                        m_alertSet[m_alertSet.IndexOf(alertNoMonitor)].Status = alertNoMonitor.Status;
                    }
                    BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.NoMonitor, request.ID);
                    request.HasAlertNoMonitor = false;
                }
            }
            else if (!request.HasAlertNoMonitor && !request.IsMonitorOpen && m_isReadSuccess
                    && ERStatus.Denied != request.Status && ERStatus.FullGranted != request.Status && ERStatus.Retract != request.Status
                    && RecordStatus.Close != request.RecordStatus && request.IsWork)
            {
                if (isForAlert) 
                {
                    if (request.IsInSession)
                    {
                        if (0 == m_numberNoMonitor)
                        {
                            if (!m_alertSet.Contains(alertNoMonitor))
                            {
                                m_alertSet.Add(alertNoMonitor);
                            }
                            else
                            {
                                m_alertSet[m_alertSet.IndexOf(alertNoMonitor)].Status = alertNoMonitor.Status;
                            }
                        }

                        ++m_numberNoMonitor;
                        RaiseBalloon(request, string.Empty);

                        request.HasAlertNoMonitor = true;
                    }
                }
            }

            // Leaving the session here means a request must be promoted again before a later call
            // can raise a NoFile alert.
            if (!request.IsWork || !request.IsMonitorOpen)
            {
                request.IsInSession = false;
            }
        }

        private void CheckAccessRecords()
        {
            foreach (CentralAccess access in m_accessSet)
            {
                // RL records with a non-negative stay interval count passes until completion.
                // Example: Interval 500 gives 2000/500 + 1 = 5 passes, and Interval 300 gives 6 +
                // 1 = 7 by integer division. An Interval of 0 throws DivideByZeroException.
                if (0 <= access.RLStayInterval && CAStatus.Completed != access.Status)
                {
                    access.RLStayInterval++;

                    // The copy carries the Completed status into the change set, and GroupAccesses
                    // later merges it back into the stored record. The original keeps counting up
                    // meanwhile.
                    CentralAccess checkAccess = CentralAccess.Copy(access);

                    int completeTime = 2000 / ShareOptions.General.Interval + 1;
                    if (checkAccess.RLStayInterval >= completeTime)
                    {
                        checkAccess.Status = CAStatus.Completed;
                        checkAccess.RLStayInterval = -1;
                        if (SessionHeadDic.ContainsKey(checkAccess.UId) && !SessionHeadDic[checkAccess.UId].IsHistory)
                        {
                            if (!m_changedAccessSet.Contains(checkAccess))
                            {
                                m_changedAccessSet.Add(checkAccess);
                            }
                            else
                            {
                                int index = m_changedAccessSet.IndexOf(checkAccess);

                                if (-1 != index)
                                {
                                    m_changedAccessSet[index] = checkAccess;
                                }
                                
                            }
                        }

                    }               
                }

            }
        }

        private void CheckReleaseNumber()
        {
            var heads = m_activeSessions.GetEnumerator();

            // Only the own session's build is checked. Example: build "1500 x64" gives 1500; with
            // an expected minimum of 1600 an InvalidBuild alert is added once. If either value is
            // not an integer, no alert is added.
            while(heads.MoveNext())
            {
                if (m_sessionId == heads.Current.Key)
                {
                    string strBuild = heads.Current.Value.Build;

                    // The release number is the build string up to its first space, or all of it.
                    if (int.TryParse(strBuild.Split(' ')[0], out int buildNumber)
                        && int.TryParse(Resources.ExpectedMinReleaseNumber, out int releaseNumber))
                    {
                        if (releaseNumber > buildNumber)
                        {
                            Alert alert = new Alert(Resources.ErrorBuildNumberSummary,
                                string.Format(Resources.ErrorBuildNumberDetail,
                                        Resources.ExpectedMinReleaseNumber));

                            alert.UId = m_sessionId;
                            alert.Type = AlertType.InvalidBuild;

                            if (!m_alertSet.Contains(alert))
                            {
                                m_alertSet.Add(alert);
                            }
                        }
                    }
                }
            }
        }

        private void CheckSameUsers(SessionHead head)
        {
            // History heads matter only when they were tracked, so that their count can be
            // lowered.
            if (head.IsHistory && !m_sessionHeadIDForSameuser.Contains(head.UId))
                return;

            Alert curHeadAlert = new Alert(Resources.SameUserSummary, Resources.SameUserDetail);
            curHeadAlert.Type = AlertType.SameUser;
            curHeadAlert.UId = head.UId;

            // For the current user after the first read, the same-user list is rebuilt unless it
            // is already valid for this name. Every active head with the same name on another
            // machine gets a balloon and is tracked.
            if (head.IsCurrentUser && m_isReadSuccess)
            {
                if(string.Empty != head.OldUserName)
                {
                    for(int i=0; i<m_sessionHeadIDForSameuser.Count; i++)
                    {
                        BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.SameUser, head.OldUserName + m_sessionHeadIDForSameuser[i] +m_commandGUID);
                    }
                }

                // A tracked list whose first head still has this user name is kept as is. A first
                // id missing from the dictionary also leaves the list unchanged.
                if (0 < m_sessionHeadIDForSameuser.Count)
                {
                    if(SessionHeadDic.ContainsKey(m_sessionHeadIDForSameuser[0]))
                    {
                        var temphead = SessionHeadDic[m_sessionHeadIDForSameuser[0]];

                        if (string.Compare(head.UserName, temphead.UserName, true) == 0)
                        {
                            return;
                        }
                    }
                    else
                        return;
                }

                m_sessionHeadIDForSameuser.Clear();
                bool hasSameUsers = false;

                foreach (string key in SessionHeadDic.Keys)
                {
                    SessionHead tHead = SessionHeadDic[key];

                    if (!tHead.IsHistory && string.Compare(head.Machine, tHead.Machine, true) != 0 && string.Compare(head.UserName, tHead.UserName, true) == 0)
                    {
                        hasSameUsers = true;
                        string message = string.Format(Resources.BalloonSameUsers, head.UserName, UserName);
                        BalloonMessageRecord record = new BalloonMessageRecord(BalloonMessageType.SameUser, Resources.Alert_24x24,
                                                                               Resources.SameUserSummary, message, head.UserName + tHead.UId + m_commandGUID, -1L);
                        BalloonMessagesDlg.AddWarningRecord(record);
                        m_sessionHeadIDForSameuser.Add(tHead.UId);
                    }
                }

                if (!hasSameUsers)
                {
                    m_numberSameUser = 0;
                    m_sessionHeadIDForSameuser.Clear();
                    
                    if(m_alertSet.Contains(curHeadAlert))
                    {
                        m_alertSet[m_alertSet.IndexOf(curHeadAlert)].Status = RecordStatus.Update;
                    }
                }
                else
                {
                    if (0 == m_numberSameUser)
                    {
                        if (!m_alertSet.Contains(curHeadAlert))
                        {
                            m_alertSet.Add(curHeadAlert);
                        }
                        else
                        {
                            m_alertSet[m_alertSet.IndexOf(curHeadAlert)].Status = curHeadAlert.Status;
                        }
                    }
                    m_numberSameUser = m_sessionHeadIDForSameuser.Count;
                }
            }

            // Heads other than the current user are compared with the own session's machine; heads
            // on the same machine are ignored.
            if (!SessionHeadDic.ContainsKey(m_sessionId))
                return;
            if (!head.IsCurrentUser && m_isReadSuccess && string.Compare(head.Machine, SessionHeadDic[m_sessionId].Machine, true) != 0)
            {
                // A tracked same-user head that became history, or a head whose old name was the
                // current user's, lowers the count and closes its balloon. A new active same-user
                // head raises it and adds a balloon.
                if (head.IsHistory)
                {
                    if (string.Compare(head.UserName, m_userName, true) == 0)
                    {
                        m_numberSameUser--;
                        m_sessionHeadIDForSameuser.Remove(head.UId);
                        BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.SameUser, (head.UserName + head.UId + m_commandGUID));
                        if (m_numberSameUser == 0)
                        {
                            m_sessionHeadIDForSameuser.Clear();
                            if (m_alertSet.Contains(curHeadAlert))
                            {
                                m_alertSet[m_alertSet.IndexOf(curHeadAlert)].Status = RecordStatus.Update;
                            }
                        }
                    }
                }
                else
                {
                    if (string.Compare(head.UserName, m_userName, true) == 0 && !m_sessionHeadIDForSameuser.Contains(head.UId))
                    {
                        m_numberSameUser++;
                        m_sessionHeadIDForSameuser.Add(head.UId);
                        if (RecordStatus.New == curHeadAlert.Status && 1 == m_numberSameUser)
                        {
                            if (!m_alertSet.Contains(curHeadAlert))
                            {
                                m_alertSet.Add(curHeadAlert);
                            }
                            else
                            {
                                m_alertSet[m_alertSet.IndexOf(curHeadAlert)].Status = curHeadAlert.Status;
                            }
                        }
                        string message = string.Format(Resources.BalloonSameUsers, head.UserName);
                        BalloonMessageRecord record = new BalloonMessageRecord(BalloonMessageType.SameUser, Resources.Alert_24x24, 
                                                                               Resources.SameUserSummary, message, (head.UserName + head.UId + m_commandGUID), -1L);
                        BalloonMessagesDlg.AddWarningRecord(record);
                    }
                    else if(string.Compare(head.OldUserName, m_userName, true) == 0)
                    {
                        m_numberSameUser--;
                        m_sessionHeadIDForSameuser.Remove(head.UId);
                        BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.SameUser, (m_userName + head.UId + m_commandGUID));
                        if (m_numberSameUser == 0)
                        {
                            if(m_alertSet.Contains(curHeadAlert))
                            {
                                m_alertSet[m_alertSet.IndexOf(curHeadAlert)].Status = RecordStatus.Update;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the session's LocalTimeBias in minutes. Example: 10:00 with bias 300 gives 15:00.
        /// For an unknown session the time is returned unchanged, and a non-numeric bias throws.
        /// </summary>
        private DateTime GetUTCTime(string uid, DateTime time)
        {
            if (!SessionHeadDic.ContainsKey(uid))
            {
                return time;
            }

            SessionHead head = SessionHeadDic[uid];
            int timeBias = Convert.ToInt32(head.LocalTimeBias, Utility.CultureForNumber);
            TimeSpan span = new TimeSpan(0, timeBias, 0);
            DateTime utcTime = time + span;
            return utcTime;
        }

        private bool SetCurrentUser()
        {
            // Scans from the end, so the most recently added matching entry wins. Claimed entries
            // carry the suffix and are not session keys, so they are passed over. Example: [a, b]
            // both matching become [a, "busing"], and b becomes the current session.
            for (int i = RevitSharingSet.CurrentSessions.Count; i > 0; i--)
            {
                var uid = RevitSharingSet.CurrentSessions[i-1];
                if (SessionHeadDic.ContainsKey(uid))
                {
                    if (string.Compare(SessionHeadDic[uid].LocalPath, m_localFile, true) == 0 &&
                        string.Compare(SessionHeadDic[uid].CentralPath, m_centralFile, true) == 0)
                    {
                        SessionHead head = SessionHeadDic[uid];

                        head.IsCurrentUser = true;

                        // Only one head per link is flagged as the current user, so the previously
                        // owned head loses the flag.
                        if (string.Compare(uid, m_sessionId) != 0 && SessionHeadDic.ContainsKey(m_sessionId))
                            SessionHeadDic[m_sessionId].IsCurrentUser = false;

                        m_sessionId = uid;
                        m_isUserChanged = true;
                        m_userName = head.UserName;

                        RevitSharingSet.CurrentSessions[i - 1] += "using";

                        return true;
                    }
                }
            }

            // With no matching unclaimed entry, m_sessionId and m_userName keep their previous
            // values.
            return false;
        }
    #endregion
    }
}
