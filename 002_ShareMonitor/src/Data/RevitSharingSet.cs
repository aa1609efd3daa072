/*
 * Keeps the monitor's shared view of every open sharing link, along with the alerts, change
 * requests and header strings that the UI displays. UpdateLinkSet adds each link when its window
 * opens and marks it closed when the window goes away. Refresh then refreshes each link and folds
 * its requests and alerts into shared lists, and ClearLinks and ClearAlerts later drop whatever
 * has been marked closed. Alert counts per type are kept so that the one stored summary alert of a
 * type only turns Update when its last source resolves. Every refresh cycle, server pings run in
 * the background, and PingCompleted adds or resolves a slow-network alert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ShareMonitor.Performance;
using ShareMonitor.UI;

namespace ShareMonitor.Data
{
    /// <summary>
    /// This class stores all the Revit session related information that monitor needs to display.
    /// </summary>
    public class RevitSharingSet
    {
        /// <summary>
        /// Every link seen so far. Closed links stay in the list, marked RecordStatus.Close, until
        /// ClearLinks removes them.
        /// </summary>
        private List<SharingLink> m_linkSet = new List<SharingLink>();
        /// <summary>
        /// Merged requests from all links, where an equal request replaces the older entry in
        /// place. The Requests property exposes m_changeRequsts instead.
        /// </summary>
        private List<Request> m_requestSet = new List<Request>();
        /// <summary>
        /// Shared alert list. Every read and write here, except the enumeration in PingServers,
        /// holds a lock on this list.
        /// </summary>
        private List<Alert> m_alerts = new List<Alert>();
        /// <summary>
        /// Holds the change requests gathered during the latest Refresh only. It is cleared at the
        /// start of each call.
        /// </summary>
        private List<Request> m_changeRequsts = new List<Request>();
        private PingServerManager m_pingManager;
        private string m_centralPanelHeader = String.Empty;
        private string m_requestPanelHeader = String.Empty;
        private string m_alertPanelHeader = String.Empty;
        /// <summary>
        /// Counts the open links per CommandGUID. A key is removed once its count drops to zero.
        /// </summary>
        private Dictionary<string, int> m_formsTitleDic = new Dictionary<string, int>();
        /// <summary>
        /// One counter per alert type, giving the number of links currently raising that alert.
        /// AddNumber increments a counter and SubNumber decrements it.
        /// </summary>
        int m_numberNoMonitor;
        int m_numberNoFile;
        int m_numberSTCWaiting;
        int m_numberSameUser;
        int m_numberInvalidSlogHeader;
        int m_numberInvalidBuild;
        /// <summary>
        /// Runs PingServers once every this many Refresh calls. PingCompleted sets it to 1000 after
        /// a timeout and back to 100 otherwise.
        /// </summary>
        int m_cycle = 100;
        /// <summary>
        /// Counts Refresh calls, and is taken modulo m_cycle to decide when to ping.
        /// </summary>
        int m_count;

        public static List<string> CurrentSessions
        {
            get { return s_currentSessions; }
            set { s_currentSessions = value; }
        }
        /// <summary>
        /// The list is static, so all instances share one session list.
        /// </summary>
        static List<string> s_currentSessions = new List<string>();
        public List<SharingLink> LinkSet { get { return m_linkSet; } }
        /// <summary>
        /// Returns the live list for the latest refresh, not a copy, and not the merged
        /// m_requestSet.
        /// </summary>
        public List<Request> Requests { get { return m_changeRequsts; } }
        public List<Alert> Alerts
        {
            get
            {
                // We are iterating the collection, must lock it as well.
                lock (m_alerts)
                {
                    // Returns a snapshot, so callers can enumerate it without holding the lock
                    // while other methods add or remove alerts.
                    List<Alert> alerts = new List<Alert>(m_alerts);
                    return alerts;
                }
            }
        }
        public string CentralPanelHeader { get { return m_centralPanelHeader; } }
        public string RequestPanelHeader { get { return m_requestPanelHeader; } }
        public string AlertPanelHeader { get { return m_alertPanelHeader; } }
        public Dictionary<string, int> FormsTitleDic { get { return m_formsTitleDic; } }
        
        /// <summary>
        /// Constructor of RevitSharingSet.
        /// </summary>
        public RevitSharingSet()
        {
            m_pingManager = new PingServerManager();
            // Pings complete through this handler, which updates m_alerts and m_cycle.
            m_pingManager.PingCompleted += new PingCompletedEventHandler(PingCompleted);        
        }
                
        /// <summary>
        /// Updates the revit central and local file link pair set.
        /// </summary>
        /// <param name="linkInfo">The link information.</param>
        public void UpdateLinkSet(Win32API.LinkInfo linkInfo)
        {
            // Ignores any link whose central path is relative or empty, so only rooted central
            // paths are tracked.
            if (!System.IO.Path.IsPathRooted(linkInfo.m_centralFilePath))
                return;

            SharingLink sharingLink = new SharingLink(linkInfo.m_localFilePath, linkInfo.m_centralFilePath, linkInfo.m_formGuid);
            // An open notice for a link that the list already holds (by the list's equality check)
            // is ignored, so the same link is never counted twice.
            if (linkInfo.m_status && m_linkSet.Contains(sharingLink))
                return;

            // Renumbering runs before the link is added or closed, because CheckLocalName compares
            // against the current contents of m_linkSet.
            CheckLocalName(sharingLink, linkInfo.m_status);
            if (linkInfo.m_status)
            {
                m_linkSet.Add(sharingLink);
                if (!FormsTitleDic.ContainsKey(sharingLink.CommandGUID))
                {
                    // Example: two windows open with the same CommandGUID give a count of 2.
                    // Closing one leaves 1, and closing the other removes the key.
                    FormsTitleDic.Add(sharingLink.CommandGUID, 1);
                }
                else
                {
                    FormsTitleDic[sharingLink.CommandGUID] += 1;
                }
            }
            else if (m_linkSet.Contains(sharingLink))
            {
                foreach (SharingLink s in m_linkSet)
                {
                    // Finds the stored instance field by field, because it carries the
                    // RecordStatus that the new sharingLink object lacks.
                    if (sharingLink.CentralFile == s.CentralFile &&
                        sharingLink.LocalFile == s.LocalFile && sharingLink.CommandGUID == s.CommandGUID)
                    {
                        if (FormsTitleDic.ContainsKey(sharingLink.CommandGUID))
                        {
                            //RecordStatus is get/set by sharingLink, not by revitSharingSet, because CloseWindow will only called one time.
                            if (RecordStatus.Close == s.RecordStatus)
                                break;
                            FormsTitleDic[sharingLink.CommandGUID]--;
                            if (FormsTitleDic[sharingLink.CommandGUID] == 0)
                            {
                                FormsTitleDic.Remove(sharingLink.CommandGUID);
                            }
                        }
                        // The link is only marked closed here. ClearLinks later closes its
                        // balloons and removes it from the list.
                        s.RecordStatus = RecordStatus.Close;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the monitor data.
        /// </summary>
        public void Refresh()
        {
            try
            {
                // Cleared first so that Requests reflects only this pass. MergeRecords then
                // refills it from every link.
                m_changeRequsts.Clear();
                for (int i = 0; i < m_linkSet.Count; i++)
                {
                    SharingLink sharingLink = m_linkSet[i];
                    sharingLink.Refresh();
                    // Merging runs after the link's own Refresh, so it sees the alert statuses
                    // that the refresh just produced.
                    MergeRecords(sharingLink);
                }             

                // Ping servers. If "Ping" timeout exists, we should change refresh detail to slow down ping. 
                if (m_count++ % m_cycle == 0)
                {
                    // The old value of m_count is tested before it is incremented, so the first
                    // Refresh pings. With m_cycle at 100, the pings happen on calls 1, 101, 201
                    // and so on.
                    PingServers();
                    if (10000 == m_count)
                        m_count = 0;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Refresh exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Closes this session.
        /// </summary>
        /// <returns>True if closed successfully.</returns>
        public bool Close()
        {
            foreach (SharingLink sharingLink in m_linkSet)
            {
                sharingLink.Close();
            }
            return true;
        }

        /// <summary>
        /// Merges the update record. If the record already exists, updates it,or adds new one.
        /// </summary>
        /// <param name="link">The sharing link.</param>
        private void MergeRecords(SharingLink link)
        {
            //Add new request to RequestSet, or update existing request.
            foreach (Request r in link.ChangeRequestSet)
            {
                // Contains and IndexOf use the Request equality check, so a re-reported request
                // replaces its earlier entry instead of being duplicated.
                if (m_requestSet.Contains(r))
                {
                    m_requestSet[m_requestSet.IndexOf(r)] = r;
                }
                else
                {
                    m_requestSet.Add(r);
                }              
            }
            m_changeRequsts.AddRange(link.ChangeRequestSet);

            //Add new alert to RequestSet,or update existing request.
            foreach (Alert a in link.AlertSet)
            {
                // Only New and Update alerts move the counters. AddNumber and SubNumber then
                // change the alert's status, so the same alert is not counted again on the next
                // pass.
                if (RecordStatus.New == a.Status)
                {
                    AddNumber(a);
                }
                else if (RecordStatus.Update == a.Status)
                {
                    SubNumber(a);
                }
            }
        }
        
        /// <summary>
        /// Pings the central server.
        /// </summary>
        private void PingServers()
        {
            List<string> servers = new List<string>();
            foreach (SharingLink link in m_linkSet)
            {
                // Each link contributes at most one server: the first non-empty Server among its
                // session heads.
                string serverTag = string.Empty;
                if (link.SessionHeadDic.Count != 0)
                {
                    foreach (KeyValuePair<string, SessionHead> session in link.SessionHeadDic)
                    {
                        serverTag = session.Value.Server;
                        if (string.Empty != serverTag)
                            break;
                    }

                    // This tag is found in dll file section in shared file. The sample tag is (dll "c:\\deletethis2015v6.dll").
                    // This can be parsed, and the server path we want in random data is just c:\\deletethis2015v6.dll.
                    int index = serverTag.IndexOf('"');
                    // Example: for a tag of (dll "x") the first and last quotes surround x, so the
                    // substring between them is the server. A tag without quotes gives -1 and adds
                    // nothing.
                    int lastIndex = serverTag.LastIndexOf('"');
                    // With a single quote, index equals lastIndex and the server is an empty
                    // string, which still goes into the ping list.
                    if (index >= 0 && lastIndex >= 0)
                    {
                        string server = lastIndex > index ? serverTag.Substring(index + 1, lastIndex - index - 1) : string.Empty;
                        servers.Add(server);
                    }
                }
            }

            if (servers.Count > 0)
            {
                // The ping completes through PingCompleted, which adds or resolves the
                // slow-network alert.
                m_pingManager.Ping(servers);
            }
            else if (servers.Count == 0)
            {
                // With no servers left to ping, every slow-network alert is marked Update so that
                // it can be resolved.
                foreach (Alert alert in m_alerts)
                {
                    if (AlertType.SlowNetwork == alert.Type)
                    {
                        alert.Status = RecordStatus.Update;
                    }
                }
            }
        }

        /// <summary>
        /// Process the ping response. Closes the alert if all lasts is ok, or adds/keeps the alert.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void PingCompleted(object sender, EventArgs e)
        {
            string alertDetail = Properties.Resources.SlowNetWorkDetail;
            // A fresh alert is built only to be found in m_alerts by equality or to be added. The
            // stored instance is the one whose status changes.
            Alert alert = new Alert(Properties.Resources.SlowNetworkSummary, alertDetail);
            alert.IsNotice = true;
            alert.Type = AlertType.SlowNetwork;
            alert.Status = RecordStatus.New;

            lock (m_alerts)
            {
                if (!m_alerts.Contains(alert))
                {
                    // A new slow-network alert is added only on a timeout. A successful ping with
                    // no existing alert changes nothing.
                    if (m_pingManager.IsTimeout)
                    {
                        m_alerts.Add(alert);
                    }
                }
                else if (m_pingManager.AreAllSuccessful)
                {
                    m_alerts[m_alerts.IndexOf(alert)].Status = RecordStatus.Update;
                }
            }

            // After a timeout, pings run ten times less often: every 1000 refreshes instead of
            // 100.
            m_cycle = m_pingManager.IsTimeout ? 1000 : 100;
        }

        /// <summary>
        /// Clears the unused sharingLink.
        /// </summary>
        public void ClearLinks()
        {
            try
            {
                bool bHasCloseSessions = false;
                for (int i = 0; i < m_linkSet.Count; i++)
                {
                    if (RecordStatus.Close == m_linkSet[i].RecordStatus)
                    {
                        // Each alert of a closed link gives back its count through SubNumber, so
                        // the summary alerts resolve once no remaining link raises them.
                        foreach (Alert alert in m_linkSet[i].AlertSet)
                        {
                            // The counters are decremented before the balloons close, so the
                            // summary alert turns Update once the last matching link is gone;
                            // an alert resolved earlier was decremented then.
                            if (RecordStatus.Close != alert.Status)
                                SubNumber(alert);
                            if (AlertType.InvalidBuild == alert.Type || AlertType.InvalidSlogHeader == alert.Type || AlertType.NoFile == alert.Type)
                            {
                                // These balloon types are keyed by the alert's UId, which is the
                                // same key AddNumber used when it queued the InvalidSlogHeader and
                                // InvalidBuild warnings.
                                BalloonMessagesDlg.CloseBalloonMessage(Utility.AlertTypeToBalloonMessageType(alert.Type), alert.UId);
                            }
                            else if (AlertType.SameUser == alert.Type)
                            {
                                for (int j = 0; j < m_linkSet[i].SessionHeadIDsForSameuser.Count; j++)
                                {
                                    // The same-user balloons are keyed by user name plus session
                                    // head id plus CommandGUID, so one close is issued per
                                    // recorded session head id.
                                    BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.SameUser, LinkSet[i].UserName + LinkSet[i].SessionHeadIDsForSameuser[j] + LinkSet[i].CommandGUID);
                                }
                            }
                        }
                        foreach (Request r in m_linkSet[i].RequestSet)
                        {
                            // Request balloons are keyed by the request ID under the Unknown
                            // message type.
                            BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.Unknown, r.ID);
                        }
                        m_linkSet.RemoveAt(i);
                        bHasCloseSessions = true;
                    }
                }
                if (bHasCloseSessions)
                    PingServers();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Clear unused sharinglink exeption: " + ex.Message);
            }
        }

        /// <summary>
        /// Clears the unused alert.
        /// </summary>
        public void ClearAlerts()
        {
            try
            {
                lock (m_alerts)
                {
                    for (int i = 0; i < m_alerts.Count; i++)
                    {
                        if (RecordStatus.Close == m_alerts[i].Status)
                        {
                            // Only alerts that SubNumber or another step set to Close are dropped.
                            // Waiting, Open and Update alerts remain visible.
                            m_alerts.RemoveAt(i);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Clear unused sharinglink exeption: " + ex.Message);
            }
        }

        /// <summary>
        /// Checks the name of the local file. If exist same name document, add a number flag.
        /// </summary>
        /// <param name="newPair">The new link pair.</param>
        /// <param name="status">First added the SharingLink set or remove the same SharingLink.</param>
        private void CheckLocalName(SharingLink newPair, bool status)
        {
            // FileNameIndex sets apart open links whose file names match, ignoring case, so that
            // they can be shown separately. 0 means the name is unique.
            string newLocalName = Path.GetFileName(newPair.LocalFile);
            if (status)
            {
                foreach (SharingLink link in m_linkSet)
                {
                    //If this session is already closed, we don't need to compare local name.
                    if (RecordStatus.Close != link.RecordStatus)
                    {
                        string localFileName = Path.GetFileName(link.LocalFile);
                        // A link without a local path is compared by its central file name, and
                        // only against other links that also lack a local file name. Any other
                        // link gets an empty name, so it cannot match.
                        if (string.Empty == newPair.LocalFile)
                        {
                            newLocalName = Path.GetFileName(newPair.CentralFile);
                            if (string.Empty == Path.GetFileName(link.LocalFile))
                                localFileName = Path.GetFileName(link.CentralFile);
                            else
                                localFileName = string.Empty;
                        }

                        if (0 == String.Compare(newLocalName, localFileName, true))
                        {
                            // Example: with A\model.rvt open at index 0, adding B\model.rvt sets A
                            // to 1 and the new link to 2. A third C\model.rvt matches both links
                            // and ends at 3, because its index steps from 0 to 2 to 3.
                            link.FileNameIndex = (0 == link.FileNameIndex) ? 1 : link.FileNameIndex;
                            newPair.FileNameIndex = (0 == newPair.FileNameIndex) ? 2 : newPair.FileNameIndex + 1;
                        }
                    }
                }
            }
            else
            {
                // On close, the closing link is still in m_linkSet, so count includes it.
                // smallestNumber is the closing link's own index.
                int count = 0;
                int smallestNumber = 0;
                foreach (SharingLink link in m_linkSet)
                {
                    string localFileName = Path.GetFileName(link.LocalFile);
                    if (string.Empty == Path.GetFileName(newPair.LocalFile))
                    {
                        newLocalName = Path.GetFileName(newPair.CentralFile);
                        if (string.Empty == link.LocalFile)
                            localFileName = Path.GetFileName(link.CentralFile);
                        else
                            localFileName = string.Empty;
                    }

                    if (0 == String.Compare(newLocalName, localFileName, true))
                    {
                        count++;
                    }
                    if (link.LocalFile == newPair.LocalFile)
                    {
                        smallestNumber = link.FileNameIndex;
                    }
                }
                foreach (SharingLink link in m_linkSet)
                {
                    string localFileName = Path.GetFileName(link.LocalFile);
                    if (string.Empty == Path.GetFileName(newPair.LocalFile))
                    {
                        newLocalName = Path.GetFileName(newPair.CentralFile);
                        if (string.Empty == link.LocalFile)
                            localFileName = Path.GetFileName(link.CentralFile);
                        else
                            localFileName = string.Empty;
                    }

                    if (0 == String.Compare(newLocalName, localFileName, true))
                    {
                        if (2 == count)
                        {
                            // Only one other match is left, so that link's name becomes unique
                            // again and its index resets to 0.
                            link.FileNameIndex = 0;
                        }
                        else if (count > 2 && link.FileNameIndex > smallestNumber)
                        {
                            // Example: with indices 1, 2 and 3, closing the link at 2 gives count
                            // 3 and smallestNumber 2, so the link at 3 moves down to 2.
                            link.FileNameIndex--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the number when a new alert occured.
        /// </summary>
        /// <param name="alert">The alert.</param>
        private void AddNumber(Alert alert)
        {
            // A copy is stored, so later changes to the stored status do not change the link's own
            // alert object. Only one entry is kept per equal alert.
            Alert cloneAlert = new Alert(alert);
            lock(m_alerts)
            {
                if (!m_alerts.Contains(cloneAlert))
                {
                    m_alerts.Add(cloneAlert);
                }
                bool needHandle = true;
                //It's not unused code, different error type has its own handle method.
                switch (alert.Type)
                {
                    case AlertType.NoMonitor:
                        m_numberNoMonitor++;
                        // Setting the link's alert to Open means MergeRecords will not count it
                        // again on the next refresh.
                        alert.Status = RecordStatus.Open;
                        break;
                    case AlertType.NoFile:
                        m_numberNoFile++;
                        alert.Status = RecordStatus.Open;
                        break;
                    case AlertType.STCWaiting:
                        m_numberSTCWaiting++;
                        alert.Status = RecordStatus.Open;
                        break;
                    case AlertType.InvalidSlogHeader:
                        m_numberInvalidSlogHeader++;
                        BalloonMessageRecord record = new BalloonMessageRecord(BalloonMessageType.InvalidSlogHeader, Properties.Resources.Alert_24x24,
                            Properties.Resources.SlogIsInvalidSummary, Properties.Resources.SlogIsInvalidDetail, alert.UId, -1);
                        // This warning is keyed by alert.UId, which ClearLinks passes to
                        // CloseBalloonMessage for the InvalidSlogHeader, InvalidBuild and NoFile
                        // types.
                        BalloonMessagesDlg.AddWarningRecord(record);
                        alert.Status = RecordStatus.Open;
                        break;
                    case AlertType.SameUser:
                        m_numberSameUser++;
                        alert.Status = RecordStatus.Open;
                        break;
                    case AlertType.InvalidBuild:
                        m_numberInvalidBuild++;
                        BalloonMessageRecord record2 = new BalloonMessageRecord(BalloonMessageType.InvalidBuild, Properties.Resources.Alert_24x24,
                            Properties.Resources.ErrorBuildNumberSummary, string.Format(Properties.Resources.ErrorBuildNumberDetail, "2027"), alert.UId, -1);
                        BalloonMessagesDlg.AddWarningRecord(record2);
                        alert.Status = RecordStatus.Open;
                        break;
                    default:
                        needHandle = false;
                        // For unhandled types, the stored copy simply mirrors the incoming status,
                        // and no counter changes.
                        m_alerts[m_alerts.IndexOf(cloneAlert)].Status = alert.Status;
                        break;
                }
                if (needHandle)
                {
                    // For handled types the stored summary alert waits, while the link's own alert
                    // is marked Open.
                    m_alerts[m_alerts.IndexOf(cloneAlert)].Status = RecordStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Subs the number when a error issue is Reloved.
        /// </summary>
        /// <param name="alert">The error resloved.</param>
        private void SubNumber(Alert alert)
        {
            lock(m_alerts)
            {
                // An alert with no equal entry in m_alerts is ignored, so its counter is left
                // alone.
                if (!m_alerts.Contains(alert))
                    return;
                //It's not unused code, different error type has its own handle method.
                bool needHandle = true;

                switch (alert.Type)
                {
                    case AlertType.NoMonitor:
                        m_numberNoMonitor--;
                        // Example: two links raising NoFile give a counter of 2. The first
                        // resolution leaves 1 and the summary stays. The second brings it to 0 and
                        // turns the stored summary to Update.
                        if (0 == m_numberNoMonitor)
                        {
                            m_alerts[m_alerts.IndexOf(alert)].Status = RecordStatus.Update;
                        }
                        break;
                    case AlertType.NoFile:
                        m_numberNoFile--;
                        if (0 == m_numberNoFile)
                        {
                            m_alerts[m_alerts.IndexOf(alert)].Status = RecordStatus.Update;
                        }
                        break;
                    case AlertType.STCWaiting:
                        m_numberSTCWaiting--;
                        if (0 == m_numberSTCWaiting)
                        {
                            m_alerts[m_alerts.IndexOf(alert)].Status = RecordStatus.Update;
                        }
                        break;
                    case AlertType.InvalidSlogHeader:
                        m_numberInvalidSlogHeader--;
                        if (0 == m_numberInvalidSlogHeader)
                        {
                            m_alerts[m_alerts.IndexOf(alert)].Status = RecordStatus.Update;
                        }
                        break;
                    case AlertType.SameUser:
                        // A same-user alert that is already closed is not decremented again. Its
                        // status is still set to Close below.
                        if (RecordStatus.Close != alert.Status)
                        {
                            m_numberSameUser--;
                            if (0 == m_numberSameUser)
                            {
                                m_alerts[m_alerts.IndexOf(alert)].Status = RecordStatus.Update;
                            }
                        }
                        break;
                    case AlertType.InvalidBuild:
                        m_numberInvalidBuild--;
                        if (0 == m_numberInvalidBuild)
                        {
                            m_alerts[m_alerts.IndexOf(alert)].Status = RecordStatus.Update;
                        }
                        break;
                    default:
                        needHandle = false;
                        break;
                }
                if (needHandle)
                {
                    // The link's own alert is closed, and ClearLinks then skips it so it is not
                    // decremented a second time.
                    alert.Status = RecordStatus.Close;
                }
            }
        }
    }
}
