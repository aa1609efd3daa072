/*
 * Tracks one request from a sender to one or more receivers, keeping each receiver's answer as a
 * PartStatus in StatusList. Equals compares requests by GUID, so List.IndexOf in UpdateFromList
 * finds the stored entry that a new record refers to. UpdateFromList folds the new record's status
 * into that entry's parts and overall status, copies the result back into this object, and puts
 * this object in the entry's place. UpdateStatusString then turns the overall and per-user
 * statuses into the text read through StatusString. PartStatus objects compare by user name,
 * ignoring case; IsStatusChange relies on this to spot receivers swapped by a redirect.
 */
using System;
using System.Collections.Generic;
using ShareMonitor.Files;
using ShareMonitor.Properties;

namespace ShareMonitor.Data
{
    /// <summary>
    /// Represents a request.
    /// </summary>
    public class Request : SlogRecord
    {
        private long m_id;
        private Guid m_requestGUID = Guid.Empty;
        private string m_sender = string.Empty;
        private string m_receiver = string.Empty;
        private ERStatus m_status = ERStatus.Pending;
        /// <summary>
        /// True from creation. UpdateStatusString clears it for Denied, FullGranted and Retract,
        /// and nothing here sets it back.
        /// </summary>
        private bool m_isWaiting = true;
        private List<PartStatus> m_statusList = new List<PartStatus>();
        private RecordStatus m_recordStatus;
        private string m_workedFileName = string.Empty;

        private bool m_isMonitorOpen;
        private bool m_isWork;
        private bool m_hasAlertNoMonitor;
        private bool m_hasAlertNoFile;
        private bool m_isInSession;

        private string m_statusString = String.Empty;

        /// <summary>
        /// Record ID number.
        /// </summary>
        public long ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public Guid RequestGUID
        {
            get { return m_requestGUID; }
            set { m_requestGUID = value; }
        }

        public String Sender
        {
            get { return m_sender; }
            set { m_sender = value; }
        }

        public String Receiver
        {
            get { return m_receiver; }
            set { m_receiver = value; }
        }

        /// <summary>
        /// Gets or sets the name of the worked file.
        /// </summary>
        public String WorkedFileName
        {
            get { return m_workedFileName; }
            set { m_workedFileName = value; }
        }

        /// <summary>
        /// Returns the status of the ER
        /// </summary>
        public ERStatus Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        /// <summary>
        /// Returns true if waiting on a response.
        /// </summary>
        public bool IsWaiting
        {
            get { return m_isWaiting; }
            set { m_isWaiting = value; }
        }

        public RecordStatus RecordStatus
        {
            get { return m_recordStatus; }
            set { m_recordStatus = value; }
        }

        /// <summary>
        /// Returns the string value for the status of this ER.
        /// </summary>
        public string StatusString
        {
            get { return m_statusString; }
            set { m_statusString = value; }
        }

        /// <summary>
        /// Returns the user(s) connected to this ER.
        /// </summary>
        public string UserString
        {
            get
            {
                // With no parts this falls back to Receiver. Otherwise each distinct user is
                // appended with a separator, and the last two characters are cut to drop the
                // trailing one.
                Request thisUid = this;
                String result = String.Empty;
                if (thisUid.StatusList.Count == 0)
                    result = thisUid.Receiver;
                else
                {
                    for (int i = 0; i < thisUid.StatusList.Count; i++)
                    {
                        string str = Resources.CommaSpace;
                        // A name counts as listed only when it stands between separators, so a
                        // name that ends another one is still added.
                        if (!(str + result).Contains(str + thisUid.StatusList[i].User + str))
                            result = result + thisUid.StatusList[i].User + str;
                    }
                    result = result.Remove(result.Length - 2);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the list of users and their current status.
        /// </summary>
        public List<PartStatus> StatusList
        {
            get { return m_statusList; }
            set { m_statusList = value; }
        }

        public bool IsMonitorOpen
        {
            get { return m_isMonitorOpen; }
            set { m_isMonitorOpen = value; }
        }

        public bool IsWork
        {
            get { return m_isWork; }
            set { m_isWork = value; }
        }

        public bool HasAlertNoMonitor
        {
            get { return m_hasAlertNoMonitor; }
            set { m_hasAlertNoMonitor = value; }
        }

        public bool HasAlertNoFile
        {
            get { return m_hasAlertNoFile; }
            set { m_hasAlertNoFile = value; }
        }

        public bool IsInSession
        {
            get { return m_isInSession; }
            set { m_isInSession = value; }
        }

        public bool HasRedirect
        {
            get
            {
                foreach (PartStatus s in m_statusList)
                {
                    if (ERStatus.Redirected == s.Status)
                        return true;
                }
                return false;
            }
        }

        public Request(string sendStr, string receStr, string uid, Guid gid, DateTime time, string status)
            : base(uid, time, ".", status)
        {
            // Starts a Pending request with a fresh ID and, when a receiver is named, one Pending
            // part for it. The status text goes to the base record only.
            m_sender = sendStr;
            m_receiver = receStr;
            m_requestGUID = gid;
            Time = time;
            m_status = ERStatus.Pending;
            m_recordStatus = RecordStatus.New;
            m_id = Utility.GetNewID();

            if (string.Empty != receStr)
                m_statusList.Add(new PartStatus(receStr, ERStatus.Pending));
        }

        public Request(string sendStr, string receStr, string uid, Guid gid, DateTime time, ERStatus status)
            : base(uid, time, ".", status.ToString())
        {
            // Keeps the given status but marks the record for update and adds no parts, so
            // StatusList starts empty.
            m_sender = sendStr;
            m_receiver = receStr;
            m_requestGUID = gid;
            Time = time;
            m_status = status;
            m_recordStatus = RecordStatus.Update;
            m_id = Utility.GetNewID();
        }

        public Request(string input) : base(input)
        {
        }

        public Request()
        {
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            Request request = obj as Request;
            // Matches on RequestGUID alone, which is what IndexOf in UpdateFromList relies on.
            return m_requestGUID == request.m_requestGUID;
        }

        /// <summary>
        /// Copies the values of the specified request into this one.
        /// </summary>
        public void Copy(Request request)
        {
            // StatusList is assigned, not cloned, so both requests then share one list.
            // RequestGUID and the status text are not copied; in UpdateFromList both requests
            // already share a GUID, and the text is rebuilt right after.
            ID = request.ID;
            UId = request.UId;
            Time = request.Time;
            Status = request.Status;
            Sender = request.Sender;
            IsWork = request.IsWork;
            Receiver = request.Receiver;
            IsWaiting = request.IsWaiting;
            StatusList = request.StatusList;
            IsInSession = request.IsInSession;
            RecordStatus = request.RecordStatus;
            IsMonitorOpen = request.IsMonitorOpen;
            WorkedFileName = request.WorkedFileName;
            HasAlertNoFile = request.HasAlertNoFile;
            HasAlertNoMonitor = request.HasAlertNoMonitor;
        }

        public bool UpdateFromList(List<Request> list)
        {
            // Finds the stored request with the same GUID and folds this record's status into it,
            // case by case. With no match, it only refreshes the status text and returns false.
            Request thisUid = this;
            int i = -1;

            i = list.IndexOf(thisUid);

            if (0 > i)
            {
                UpdateStatusString();
                return false;
            }

            Request request = list[i];

            switch (thisUid.Status)
            {
                case ERStatus.FullGranted:
                case ERStatus.Granted:
                case ERStatus.Denied:
                    bool isSourceException = false;

                    // A plain grant against a request with one part or none returns at once,
                    // leaving the list, this record and its status text untouched.
                    if (1 >= request.StatusList.Count && ERStatus.Granted == thisUid.Status)
                        return true;

                    // Marks the answering user's part. A reply from someone outside the parts
                    // leaves isSourceException false.
                    foreach (PartStatus status in request.StatusList)
                    {
                        if (0 == string.Compare(status.User, thisUid.Receiver, true))
                        {
                            status.Status = thisUid.Status;
                            isSourceException = true;
                            break;
                        }
                    }

                    // An answer whose receiver is the request's own sender becomes Retract.
                    if (0 == string.Compare(request.Sender, thisUid.Receiver, true))
                        thisUid.Status = ERStatus.Retract;
                    else if (!isSourceException)
                        request.RecordStatus = RecordStatus.Open;

                    // A single granted part means a full grant.
                    if (1 == thisUid.StatusList.Count && ERStatus.Granted == thisUid.Status)
                        thisUid.Status = ERStatus.FullGranted;

                    // A reply from a user outside the request's parts keeps the Open mark.
                    if (RecordStatus.Open != request.RecordStatus || isSourceException)
                        request.RecordStatus = RecordStatus.Update;
                    request.Status = thisUid.Status;
                    break;
                case ERStatus.Pending:
                    // Only a pending record that names a sender and carries parts can change
                    // anything; otherwise the entry stays as it was.
                    if (string.Empty != thisUid.Sender && 0 != thisUid.StatusList.Count)
                    {
                        // Compare original request status against partial success receiver status.
                        if (request.IsStatusChange(thisUid.StatusList))
                        {
                            request.Receiver = thisUid.Receiver;
                            // More than one part after a redirect leaves the request partly
                            // granted. A single part means the only receiver was redirected.
                            if (thisUid.StatusList.Count > 1)
                                request.Status = ERStatus.Granted;
                            else
                                request.Status = ERStatus.Redirected;

                            request.RecordStatus = RecordStatus.New;
                        }
                        else
                            request.RecordStatus = RecordStatus.Open;
                    }
                    break;
                case ERStatus.Redirected:
                    // find the part of the status list that has the redirected user
                    foreach (PartStatus status in request.StatusList)
                    {
                        // The part is found by this record's Sender, the user who passed the
                        // request on, and is rewritten to the new receiver.
                        if (0 == string.Compare(status.User, thisUid.Sender, true))
                        {
                            status.Status = thisUid.Status;
                            status.User = thisUid.Receiver;
                            request.RecordStatus = RecordStatus.New;
                            break;
                        }
                    }

                    if (1 == request.StatusList.Count)
                        request.Status = ERStatus.Redirected;
                    else
                        request.Status = ERStatus.Granted;
                    break;
            }

            list[i] = request;
            // This object takes on the merged values and the shared status list, then replaces the
            // entry in the list, so the list ends up holding this instance.
            thisUid.Copy(request);
            UpdateStatusString();
            list[i] = thisUid;
            return true;
        }

        /// <summary>
        /// Updates the string according to the status. Update the string indicator variable.
        /// </summary>
        public void UpdateStatusString()
        {
            // Single-part denials and retractions, full grants, pending requests and redirected
            // requests each get one fixed text and return early. Any other case, including
            // Granted, builds the text from the per-user statuses.
            String statusStr = String.Empty;
            List<string> userDenyList = new List<string>();
            List<string> userGranList = new List<string>();
            List<string> userPendList = new List<string>();
            List<string> userReddList = new List<string>();
            Request thisUid = this;

            switch (thisUid.Status)
            {
                case ERStatus.Denied:
                    m_isWaiting = false;
                    if (1 == thisUid.StatusList.Count)
                    {
                        m_statusString = Resources.RequestDeny;
                        return;
                    }
                    break;
                case ERStatus.FullGranted:
                    m_statusString = Resources.RequestGrant;
                    m_isWaiting = false;
                    return;
                case ERStatus.Pending:
                    m_statusString = Resources.RequestPend;
                    return;
                case ERStatus.Retract:
                    m_isWaiting = false;
                    if (1 == thisUid.StatusList.Count)
                    {
                        m_statusString = Resources.RequestRetract;
                        return;
                    }
                    break;
                case ERStatus.Redirected:
                    m_statusString = Resources.RequestRedirectPend;
                    return;
            }

            // Sorts users into granted, denied, pending and redirected lists, keeping StatusList
            // order.
            for (int i = 0; i < thisUid.StatusList.Count; i++)
            {
                switch (thisUid.StatusList[i].Status)
                {
                    case ERStatus.Denied:
                        userDenyList.Add(thisUid.StatusList[i].User);
                        break;
                    case ERStatus.FullGranted:
                    case ERStatus.Granted:
                        userGranList.Add(thisUid.StatusList[i].User);
                        break;
                    case ERStatus.Pending:
                        userPendList.Add(thisUid.StatusList[i].User);
                        break;
                    case ERStatus.Redirected:
                        userReddList.Add(thisUid.StatusList[i].User);
                        break;
                }
            }

            // Puts CommaSpace between names and RequestStatusAnd before the last. For example,
            // parts A granted with B and C pending give RequestGrantdBy A, then CommaSpace,
            // RequestStatusWaiting B, RequestStatusAnd C and RequestStatusResponse.
            for (int k = 0; k < userGranList.Count; k++)
            {
                if (0 == k)
                    statusStr = statusStr + Resources.RequestGrantdBy + userGranList[k];
                else if (userGranList.Count - 1 == k)
                    statusStr = statusStr + Resources.RequestStatusAnd + userGranList[k];
                else
                    statusStr = statusStr + Resources.CommaSpace + userGranList[k];
            }

            // Any denial ends the text: RequestDeny when nobody granted, otherwise RequestDenyBy
            // naming only the first denier. Pending and redirected users are then not shown.
            if (userDenyList.Count > 0)
            {
                if (string.Empty != statusStr)
                    statusStr += Resources.CommaSpace;
                if (0 == userGranList.Count)
                    statusStr += Resources.RequestDeny;
                else
                    statusStr = statusStr + Resources.RequestDenyBy + userDenyList[0];

                m_statusString = statusStr;
                return;
            }

            // A multi-part retraction likewise ends with RequestRetract after any grants.
            if (ERStatus.Retract == thisUid.Status)
            {
                if (string.Empty != statusStr)
                    statusStr += Resources.CommaSpace;
                statusStr += Resources.RequestRetract;
                m_statusString = statusStr;
                return;
            }

            if (0 == userDenyList.Count && ERStatus.Retract != thisUid.Status)
            {
                for (int j = 0; j < userPendList.Count; j++)
                {
                    if (0 == j)
                    {
                        if (String.Empty == statusStr)
                            statusStr = Resources.RequestStatusWaiting + userPendList[j];
                        else
                            statusStr = statusStr + Resources.CommaSpace + Resources.RequestStatusWaiting + userPendList[j];
                    }
                    else if (userPendList.Count - 1 == j)
                        statusStr = statusStr + Resources.RequestStatusAnd + userPendList[j];
                    else
                        statusStr = statusStr + Resources.CommaSpace + userPendList[j];

                    // The response suffix follows only the last waiting user.
                    if (userPendList.Count - 1 == j)
                        statusStr += Resources.RequestStatusResponse;
                }
            }

            // Redirected users are joined the same way, with RequestRedirectTo before the first.
            for (int l = 0; l < userReddList.Count; l++)
            {
                if (l == 0)
                {
                    if (statusStr == string.Empty)
                        statusStr = Resources.RequestRedirectTo + userReddList[l];
                    else
                        statusStr = statusStr + Resources.CommaSpace + Resources.RequestRedirectTo + userReddList[l];
                }
                else if (userReddList.Count - 1 == l)
                    statusStr = statusStr + Resources.RequestStatusAnd + userReddList[l];
                else
                    statusStr = statusStr + Resources.CommaSpace + userReddList[l];
            }

            m_statusString = statusStr;
        }

        /// <summary>
        /// Returns true when the statuses in Slog differ from statuses in request. 
        /// </summary>
        private bool IsStatusChange(List<PartStatus> list)
        {
            // Takes the first own part missing from list, matched by user name ignoring case, and
            // rewrites it as Redirected to the first incoming part missing from this request. For
            // example, own [A, B] against [A, C] turns B into C, marks it Redirected, and returns
            // true. Only one part is rewritten per call.
            foreach (PartStatus statusCppy in m_statusList)
            {
                // result has a receiver not listed in list, so user has been redirected.
                if (!list.Contains(statusCppy))
                {
                    foreach (PartStatus redirectedCopy in list)
                    {
                        if (!m_statusList.Contains(redirectedCopy))
                        {
                            statusCppy.Status = ERStatus.Redirected;
                            statusCppy.User = redirectedCopy.User;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // Returns true if the user is part of this request.
        public bool ContainUser(string user)
        {
            foreach (PartStatus s in m_statusList)
            {
                // Compares names ignoring case, as PartStatus.Equals does.
                if (0 == string.Compare(s.User, user, true))
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Represents the status of the user towards a particular request.
    /// </summary>
    public class PartStatus
    {
        private string m_user = string.Empty;
        private ERStatus m_status;

        public string User
        {
            get { return m_user; }
            set { m_user = value; }
        }

        public ERStatus Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        public PartStatus(string receiver, ERStatus status)
        {
            m_user = receiver;
            m_status = status;
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            // Two parts are equal when their users match ignoring case, whatever their statuses;
            // List.Contains in IsStatusChange relies on this.
            PartStatus partStatus = obj as PartStatus;
            return (0 == string.Compare(m_user, partStatus.User, true));
        }
    }
}
