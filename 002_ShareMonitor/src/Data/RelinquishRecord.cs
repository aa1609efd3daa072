using System;

namespace ShareMonitor.Data
{
    /// <summary>
    /// Represents a continuous STC record. Record if user had continuous operations of STC, to make sure 
    /// it's not a invalid STC relinquished operation.
    /// </summary>
    public class RelinquishRecord
    {
        private string m_user = String.Empty;
        /// <summary>
        /// MaxValue is overwritten by the constructor, so every instance carries the given time.
        /// </summary>
        private DateTime m_time = DateTime.MaxValue;
        private string m_uid = string.Empty;

        public RelinquishRecord(string user, DateTime time)
        {
            this.m_user = user;
            this.m_time = time;
        }

        public string User { get { return m_user; } }
        public DateTime Time { get { return m_time; } }
        /// <summary>
        /// UID starts empty and is set only through this setter.
        /// </summary>
        public string UID { get { return m_uid; } set { m_uid = value; } }
    }
}
