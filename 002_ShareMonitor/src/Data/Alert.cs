/*
 * Represents one alert, built from a log line or from short and detail text, and adds an ID, a
 * read flag, a notice flag, a type and a record status to what SlogRecord holds. Each creating
 * constructor draws a fresh ID, marks the record New and stamps the current local time. The copy
 * constructor carries all of these over from the source instead. Equality compares only the alert
 * type, so list lookups such as Contains and IndexOf find an alert of the same kind, not the same
 * instance.
 */
using System;
using ShareMonitor.Files;

namespace ShareMonitor.Data
{
    public class Alert : SlogRecord
    {
        private long m_id;
        private bool m_unRead = true;
        private bool m_isNotice;
        private AlertType m_type;
        private string m_shortString = string.Empty;
        private string m_detailString = string.Empty;
        private RecordStatus m_recordStatus;

        public long ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public bool UnRead
        {
            get { return m_unRead; }
            set { m_unRead = value; }
        }

        public bool IsNotice
        {
            get { return m_isNotice; }
            set { m_isNotice = value; }
        }

        public AlertType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public string ShortString
        {
            get { return m_shortString; }
            set { m_shortString = value; }
        }

        public string DetailString
        {
            get { return m_detailString; }
            set { m_detailString = value; }
        }

        public RecordStatus Status
        {
            get { return m_recordStatus; }
            set { m_recordStatus = value; }
        }

        /// <summary>
        /// The base class handles the raw line first; whatever time it set is then replaced with
        /// DateTime.Now.
        /// </summary>
        public Alert(string input)
            : base(input)
        {
            m_id = Utility.GetNewID();
            m_recordStatus = RecordStatus.New;
            this.Time = DateTime.Now;
        }

        public Alert(string shortStr, string detailStr)
        {
            m_shortString = shortStr;
            m_detailString = detailStr;
            m_id = Utility.GetNewID();
            m_recordStatus = RecordStatus.New;
            this.Time = DateTime.Now;
        }

        /// <summary>
        /// Copies ID and Status too, so the copy reports as the same record, not a new one.
        /// </summary>
        public Alert(Alert alert)
        {
            m_id = alert.ID;
            m_recordStatus = alert.Status;
            m_shortString = alert.ShortString;
            m_detailString = alert.DetailString;

            Time = alert.Time;
            Content = alert.Content;
            IsNotice = alert.IsNotice;

            Tag = alert.Tag;
            m_type = alert.Type;
            UId = alert.UId;
            UnRead = alert.UnRead;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object destination)
        {
            Alert _d = destination as Alert;
            if (null == _d)
                return false;
            // The two network-disconnect types count as one, in either order: an alert typed
            // DisNetworkHasPage equals one typed DisNetworkNoPage. Non-Alert arguments, including
            // null, compare unequal.
            if ((AlertType.DisNetworkHasPage == _d.Type&& AlertType.DisNetworkNoPage == this.Type)
                ||(AlertType.DisNetworkHasPage == this.Type && AlertType.DisNetworkNoPage == _d.Type))
                return true;
            return _d.Type == this.Type;
        }
    }
}
