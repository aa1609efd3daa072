/*
 * Holds one finished access as plain values: user, target, reload count, end status, start, finish
 * and duration. The constructor sets them all, and properties read or change them. ToString glues
 * most of them into one string.
 */
using System;

namespace ShareMonitor.Data
{
    class HistoryRecord
    {
        private string m_user = string.Empty;
        private string m_requestedTo = string.Empty;
        private int m_numReloads;
        private string m_endStatus = string.Empty;
        private DateTime m_startTime = DateTime.MinValue;
        private DateTime m_finishTime = DateTime.MinValue;
        private TimeSpan m_timeLasted = TimeSpan.MinValue;

        public string User
        {
            get { return m_user; }
            set { m_user = value; }
        }

        public string RequestedTo
        {
            get { return m_requestedTo; }
            set { m_requestedTo = value; }
        }

        public int NumberOfReloads
        {
            get { return m_numReloads; }
            set { m_numReloads = value; }
        }

        public string EndStatus
        {
            get { return m_endStatus; }
            set { m_endStatus = value; }
        }

        public DateTime StartTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }

        public DateTime FinishTime
        {
            get { return m_finishTime; }
            set { m_finishTime = value; }
        }

        public TimeSpan TimeLasted
        {
            get { return m_timeLasted; }
            set { m_timeLasted = value; }
        }

        public HistoryRecord(string user, string requestedTo, int numReloads, string endStatus, DateTime startTime, DateTime finishTime, TimeSpan timeLasted)
        {
            m_user = user;
            m_requestedTo = requestedTo;
            m_numReloads = numReloads;
            m_endStatus = endStatus;
            m_startTime = startTime;
            m_finishTime = finishTime;
            m_timeLasted = timeLasted;
        }

        public override string ToString()
        {
            // Joins the values with no separator and leaves out the reload count.
            string str = m_user + m_requestedTo.ToString() + m_endStatus + m_startTime.ToString() + m_finishTime.ToString() + m_timeLasted.ToString();
            return str;
        }
    }
}
