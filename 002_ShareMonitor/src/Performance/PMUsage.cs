/*
 * Reads physical memory figures in bytes from GlobalMemoryStatusEx and decides whether free
 * physical memory is too low for a given file size. The constructor sets up a NotificationFormula
 * and takes a first reading, so the properties hold values as soon as an instance exists. CheckPM
 * asks the formula for the required free amount, refreshes the reading and compares the two. A
 * counter and a flag delay the first warning and then hold it until memory recovers. The
 * properties change only when GetPMInfo or CheckPM runs.
 */
using System.Runtime.InteropServices;

namespace ShareMonitor.Performance
{
    public class PMUsage
    {
        private double m_physTotal;
        public double PhysTotal
        {
            get { return m_physTotal; }
        }

        private double m_physUsed;
        public double PhysUsed
        {
            get { return m_physUsed; }
        }

        private double m_physFree;
        public double PhysFree
        {
            get { return m_physFree; }
        }

        private double m_physUsedRate;
        public double PhysUsedRate
        {
            get { return m_physUsedRate; }
        }

        //Used to calculate desired value
        private NotificationFormula m_notificationFormula;
        public NotificationFormula PhysNotificationFormula
        {
            get { return m_notificationFormula; }
        }

        private double m_physDesired;
        public double PhysDesired
        {
            get { return m_physDesired; }
        }

        public PMUsage()
        {
            m_notificationFormula = new NotificationFormula();

            // Formula limits are byte counts: 200 * 1024 * 1024 is 209,715,200, which still fits
            // in an int.
            m_notificationFormula.MinSizeIndependent = 200 * 1024 * 1024;

            m_notificationFormula.MinSizeDependent = 100 * 1024 * 1024;

            m_notificationFormula.MinSizeCoefficient = 0.5;

            this.GetPMInfo();
        }

        //Get PM (bytes)
        public void GetPMInfo()
        {
            Win32API._MEMORYSTATUSEX infor = new Win32API._MEMORYSTATUSEX();

            // GlobalMemoryStatusEx requires dwLength to hold the structure size before the call.
            infor.dwLength = (uint)Marshal.SizeOf(typeof(Win32API._MEMORYSTATUSEX));

            Win32API.GlobalMemoryStatusEx(ref infor);

            m_physTotal = infor.ullTotalPhys;
            //Free
            m_physFree = infor.ullAvailPhys;
            //Used
            m_physUsed = m_physTotal - m_physFree;
            // Percentage of physical memory in use: 6 GB used of 8 GB gives 75.
            m_physUsedRate = m_physUsed * 100 / m_physTotal;
        }

        /// <summary>
        /// Counts low readings while the flag is not yet set; it is reset only when it sets the
        /// flag, not when memory recovers.
        /// </summary>
        private int m_count = 0;
        private bool m_isLow = false;

        public bool CheckPM(long fileSize)
        {
            // The required amount is computed first and the reading refreshed after, so the
            // comparison uses current free memory.
            m_physDesired = m_notificationFormula.MinRequired(fileSize);

            this.GetPMInfo();

            //Check to see if it is too low!
            if (m_physFree < m_physDesired)
            {
                //To see is low or recovered.
                if (m_isLow)
                {
                    // Once flagged low, every further low reading returns true at once.
                    return true;
                }
                //Is not low!
                else
                {
                    // The post-increment compares the old value, so from 0 the sixth counted low
                    // reading (old value 5) sets the flag and returns true, and the five before it
                    // return false; at a 3-second check period that is about 18 seconds.
                    if (5 == m_count++)
                    {
                        m_count = 0;
                        m_isLow = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // A reading at or above the required amount clears the flag, so the next low spell
                // counts on from the current m_count.
                m_isLow = false;
                return false;
            }

        }
    }
}
