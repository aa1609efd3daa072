/*
 * Samples machine resources: virtual memory available to processes named "Revit", free space on
 * the drive holding the temp path, network throughput of the fastest active adapter, and processor
 * load. VMUsage and DiskUsage each configure their own NotificationFormula in the constructor.
 * CheckVM and CheckDisk turn a file size into a required amount, refresh the readings and compare
 * that amount with what is free. NetUsage runs a one-second timer that differences raw byte
 * counters and copies the connection state into the shared options. CPUUsage offers a
 * counter-based load and a GetSystemTimes-based load that differences against the previous call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Timers;

namespace ShareMonitor.Performance
{
    public class VMUsage
    {
        private PerformanceCounter m_pcCommitLimit;
        private PerformanceCounter m_pcCommitTotal;

        private double m_virtualTotal;
        private double m_virtualUsed;
        private double m_virtualFree;
        private double m_virtualUsedRate;
        private double m_virtualDesired;
        /// <summary>
        /// Set in the constructor to required = max(200 MB, 100 MB + 0.5 × fileSize). A 400 MB file
        /// gives 100 + 200 = 300 MB; a 100 MB file gives 150 MB, raised to 200 MB.
        /// </summary>
        private NotificationFormula m_notificationFormula;

        /// <summary>
        /// m_count and m_isLow hold CheckVM's state between calls, so its result depends on earlier
        /// calls and not only on the current reading.
        /// </summary>
        private int m_count;
        private Boolean m_isLow;
        private bool m_isMemoryCounterExist;

        /// <summary>
        /// Caches CheckRevitProcess results by process id, so each process's module list is scanned
        /// at most once after a successful scan.
        /// </summary>
        private Dictionary<int, bool> m_processDic;

        public VMUsage()
        {
            m_notificationFormula = new NotificationFormula();

            m_notificationFormula.MinSizeIndependent = 200 * 1024 * 1024.0;
            m_notificationFormula.MinSizeDependent = 100 * 1024 * 1024.0;
            m_notificationFormula.MinSizeCoefficient = 0.5;

            m_processDic = new Dictionary<int, bool>();
            
            // If Exists throws, the category is treated as absent and the two counters below stay
            // null; every use of them is guarded by this flag.
            try
            {
                m_isMemoryCounterExist = PerformanceCounterCategory.Exists("Memory");
            }
            catch
            {
                m_isMemoryCounterExist = false;
            }

            if (m_isMemoryCounterExist)
            {
                m_pcCommitLimit = new PerformanceCounter();
                m_pcCommitLimit.CategoryName = "Memory";
                m_pcCommitLimit.CounterName = "Commit Limit";

                m_pcCommitTotal = new PerformanceCounter();
                m_pcCommitTotal.CategoryName = "Memory";
                m_pcCommitTotal.CounterName = "Committed Bytes";
            }
            
            // Fills the public readings at construction, so they hold values before the first
            // CheckVM.
            GetVMInfo();
        }

        public double VirtualTotal
        {
            get { return m_virtualTotal; }
        }

        public double VirtualUsed
        {
            get { return m_virtualUsed; }
        }

        public double VirtualFree
        {
            get { return m_virtualFree; }
        }

        public double VirtualUsedRate
        {
            get { return m_virtualUsedRate; }
        }

        public NotificationFormula VirtualNotificationFormula
        {
            get { return m_notificationFormula; }
        }

        public double VirtualDesired
        {
            get { return m_virtualDesired; }
        }

        /// <summary>
        /// Returns the number of Revit processes found and stores total, used, free and rate. Used
        /// is summed per process as working set plus paged memory minus the system-owned portions.
        /// Total is free commit plus used, capped by the address space those processes can reach.
        /// </summary>
        public int GetVMInfo()
        {
            Win32API._SYSTEM_INFO _si = new Win32API._SYSTEM_INFO();
            Win32API.GetSystemInfo(ref _si);
            // 2^32 bytes is the user address space reachable by a 32-bit process.
            double UserAddressLimit = 4294967296;
            double _revitMaxVM = 0;

            double _usedVMSize = 0;
            double _totalVMSize;
            double _freeVMSize;
            double _revitTotalVM = 0;

            _totalVMSize = 0;
            // Only when the system's address space exceeds 4 GiB are WOW64 processes capped at 4
            // GiB. Otherwise _revitMaxVM stays 0, and a WOW64 process adds nothing to
            // _revitTotalVM.
            if (_si.lpMaximumApplicationAddress > UserAddressLimit)
            {
                _revitMaxVM = UserAddressLimit;
            }

            Process[] p;
            try
            {
                p = Process.GetProcessesByName("Revit");
            }
            catch (Exception ex)
            {
                // Returning here skips every field update, so the properties keep their previous
                // values.
                return 0;
            }

            for (int i = 0; i < p.Length; i++)
            {
                bool bWOW64 = false;

                // A negative reading is counted as the process using its whole address space.
                if (p[i].WorkingSet64 < 0 || p[i].PagedMemorySize64 < 0)
                {
                    _usedVMSize += _si.lpMaximumApplicationAddress;
                }
                else
                {
                    _usedVMSize += p[i].WorkingSet64;
                    _usedVMSize += p[i].PagedMemorySize64;
                    _usedVMSize -= p[i].NonpagedSystemMemorySize64;
                    _usedVMSize -= p[i].PagedSystemMemorySize64;
                }

                bWOW64 = this.CheckRevitProcess(p[i]);

                if (bWOW64)
                {
                    _revitTotalVM += _revitMaxVM;
                }
                else
                {
                    _revitTotalVM += _si.lpMaximumApplicationAddress;
                }
            }

            _freeVMSize = 0;
            // This value remains as free only when there are Revit processes and both queries
            // below fail; with no processes the fallback is 0.
            if (p.Length > 0)
            {
               _freeVMSize = 0x7FFFFFFF00;
            }
            try
            {
                Win32API._PERFORMANCE_INFORMATION perfLogInfo = new Win32API._PERFORMANCE_INFORMATION();
                Win32API.GetPerformanceInfo(
                    ref perfLogInfo,
                    (UInt32)Marshal.SizeOf(typeof(Win32API._PERFORMANCE_INFORMATION)));
                // Page counts are subtracted, then scaled to bytes. With a limit of 1000 pages, a
                // total of 600 and 4096-byte pages: 400 × 4096 = 1,638,400 bytes.
                _freeVMSize = (double)((Int32)perfLogInfo.CommitLimit - (Int32)perfLogInfo.CommitTotal) * (double)perfLogInfo.PageSize;
            }
            catch
            {
                if (m_isMemoryCounterExist)
                {
                    try
                    {
                        // This fallback runs only if GetPerformanceInfo throws. These counters
                        // report bytes, so no page scaling is applied.
                        _freeVMSize = m_pcCommitLimit.NextValue() - m_pcCommitTotal.NextValue();
                    }
                    catch
                    {
                    }
                }
            }

            _totalVMSize = _freeVMSize + _usedVMSize;

            if (p.Length > 0 && _totalVMSize > _revitTotalVM)
            {
                _totalVMSize = _revitTotalVM;
            }

            // Clamping keeps the rate at or below 100 and keeps the recomputed free value at or
            // above 0.
            if (_usedVMSize > _totalVMSize)
            {
                _usedVMSize = _totalVMSize;
            }

            // With no Revit processes the rate is forced to 0, whatever the system-wide figures
            // are.
            if (p.Length > 0)
            {
                m_virtualUsedRate = _usedVMSize * 100 / _totalVMSize;
            }
            else
            {
                m_virtualUsedRate = 0;
            }
            // Free is recomputed from the capped total, so free + used always equals total
            // afterwards.
            _freeVMSize = _totalVMSize - _usedVMSize;

            m_virtualFree = _freeVMSize;
            m_virtualUsed = _usedVMSize;
            m_virtualTotal = _totalVMSize;
            return p.Length;
        }

        /// <summary>
        /// Returns true when free memory stays below the requirement while Revit runs. The first
        /// low call returns false and increments m_count; the sixth low call returns true and sets
        /// m_isLow. Later low calls then return true at once. m_count is reset only when the
        /// warning fires, so low readings need not be consecutive. A call that is not low, or has
        /// no Revit processes, clears m_isLow.
        /// </summary>
        public bool CheckVM(long fileSize)
        {
            // The requirement is computed before GetVMInfo refreshes m_virtualFree, and it stays
            // exposed through VirtualDesired.
            m_virtualDesired = m_notificationFormula.MinRequired(fileSize);

            int revitCount = GetVMInfo();
            if (m_virtualFree < m_virtualDesired)
            {
                if (revitCount > 0)
                {
                    if (m_isLow)
                    {
                        //do not check again
                        return true;
                    }
                    if (5 == m_count++)
                    {
                        m_count = 0;
                        m_isLow = true;
                        return true;
                    }

                    return false;
                }
            }

            m_isLow = false;
            return false;
        }

        /// <summary>
        /// Treats a process as WOW64 when wow64.dll appears among its modules, comparing names
        /// case-insensitively. If reading Modules throws, it returns false and caches nothing, so
        /// the next call tries again.
        /// </summary>
        private bool CheckRevitProcess(Process proc)
        {
            if (m_processDic.ContainsKey(proc.Id))
            {
                return m_processDic[proc.Id];
            }
            
            try
            {
                ProcessModuleCollection pmc = proc.Modules;
                foreach (ProcessModule pm in pmc)
                {
                    if (String.Compare("wow64.dll", pm.ModuleName, true) == 0)
                    {
                        m_processDic.Add(proc.Id, true);
                        return true;
                    }
                }
                m_processDic.Add(proc.Id, false);
            }
            catch (Exception ex)
            { 
            }

            return false;
            
        } 
    }

    public class DiskUsage
    {
        private string m_diskName = string.Empty;

        private long m_total;
        private long m_used;
        private long m_free;
        private long m_usedRate;
        private long m_desired;
        /// <summary>
        /// Set in the constructor to required = max(200 MB, 2 × fileSize). A 150 MB file gives 300
        /// MB; a 50 MB file gives 200 MB.
        /// </summary>
        private NotificationFormula m_notificationFormula;

        public DiskUsage()
        {
            m_notificationFormula = new NotificationFormula();

            m_notificationFormula.MinSizeIndependent = 200 * 1024 * 1024.0;//200 mb
            m_notificationFormula.MinSizeDependent = 0;//0 mb
            m_notificationFormula.MinSizeCoefficient = 2;

            GetDiskInfo();
        }

        public string DiskName
        {
            get { return m_diskName; }
        }
        public long Total
        {
            get { return m_total; }
        }

        public long Used
        {
            get { return m_used; }
        }

        public long Free
        {
            get { return m_free; }
        }

        public long UsedRate
        {
            get { return m_usedRate; }
        }

        public NotificationFormula DiskSpaceNotificationFormula
        {
            get { return m_notificationFormula; }
        }

        public long Desired
        {
            get { return m_desired; }
        }

        public void GetDiskInfo()
        {
            DriveInfo diskInfo = null;
                        
            // The first character of the temp path is taken as the drive letter, which DriveInfo
            // accepts as a drive name.
            m_diskName = Path.GetTempPath().Substring(0, 1);

            diskInfo = new DriveInfo(m_diskName);
            m_free = diskInfo.TotalFreeSpace;
            m_total = diskInfo.TotalSize;
            m_used = m_total - m_free;

            // Integer arithmetic truncates the percentage: 75 used of 200 gives 37. A TotalSize of
            // 0 would throw here.
            m_usedRate = m_used * 100 / m_total;
        }

        /// <summary>
        /// Unlike CheckVM, this has no repeat counting: it returns true on any single reading where
        /// free space is below the requirement.
        /// </summary>
        public bool CheckDisk(long fileSize)
        {
            m_desired = (long)m_notificationFormula.MinRequired(fileSize);
            GetDiskInfo();
            if (m_free < m_desired)
            {
                return true;
            }
            return false;
        }
    }

    public class NetUsage
    {
        private System.Timers.Timer m_timer;
        private bool m_isConnecting;
        /// <summary>
        /// Speeds are raw counter differences over one timer tick, in bytes; the Kbps properties
        /// multiply them by 8.
        /// </summary>
        private double m_dlSpeed;
        private double m_ulSpeed;
        private double m_dlValue;
        private double m_ulValue;
        private double m_dlValueOld;
        private double m_ulValueOld;

        private PerformanceCounter m_dlCounter;
        private PerformanceCounter m_ulCounter;

        private double m_adapterSpeed;
        private string m_adapterName;

        public NetUsage()
        {
            // Reported as connected until the first timer tick checks the actual state.
            m_isConnecting = true;

            // The 1000 ms interval makes each tick's counter difference a per-second figure.
            m_timer = new System.Timers.Timer(1000);
            m_timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);

            // The adapter must be chosen first, because StartMonitoring matches counter instances
            // against m_adapterName.
            GetNetworkAdapterInfo();

            StartMonitoring();
        }

        public double UploadSpeedKbps
        {
            get { return m_ulSpeed * 8; }
        }

        public double DownloadSpeedKbps
        {
            get { return m_dlSpeed * 8; }
        }

        public bool IsConnecting
        {
            get { return m_isConnecting; }
        }

        public double AdapterSpeed
        {
            get { return m_adapterSpeed; }
        }

        public void StartMonitoring()
        {
            try
            {
                PerformanceCounterCategory networkCategory = new PerformanceCounterCategory("Network Interface");

                // If no adapter was chosen, m_adapterName is null, Replace throws, and the catch
                // leaves the counters unset.
                bool isFound = false;
                // Counter instance names are matched against the adapter description, ignoring
                // case; instance names carry "[", "]" and "_" where the description has "(", ")",
                // "#", "/" or "\".
                string counterName = m_adapterName.Replace('(', '[').Replace(')', ']').Replace('#', '_').Replace('/', '_').Replace('\\', '_');
                foreach (String instanceName in networkCategory.GetInstanceNames())
                {
                    if (String.Compare(counterName, instanceName, true) == 0)
                    {
                        m_dlCounter = new PerformanceCounter("Network Interface", "Bytes Received/sec", instanceName);
                        m_ulCounter = new PerformanceCounter("Network Interface", "Bytes Sent/sec", instanceName);
                        isFound = true;
                        break;
                    }
                }

                // Falls back to the first instance whose name is not the loopback interface.
                if (!isFound)
                {
                    foreach (String instanceName in networkCategory.GetInstanceNames())
                    {
                        if (String.Compare("MS TCP Loopback interface", instanceName, true) != 0)
                        {
                            m_dlCounter = new PerformanceCounter("Network Interface", "Bytes Received/sec", instanceName);
                            m_ulCounter = new PerformanceCounter("Network Interface", "Bytes Sent/sec", instanceName);
                            break;
                        }
                    }
                }
            }
            catch
            { 
            }

            // Takes baseline raw values so the first tick measures from this point. If the
            // counters are missing, the baseline is 0.
            try
            {
                m_dlValueOld = m_dlCounter.NextSample().RawValue;
                m_ulValueOld = m_ulCounter.NextSample().RawValue;
            }
            catch
            {
                m_dlValueOld = 0;
                m_ulValueOld = 0;
            }

            m_timer.Enabled = true;
        }

        public void StopMonitoring()
        {
            m_timer.Enabled = false;
        }

        /// <summary>
        /// Runs on each timer tick. If sampling fails, the old values are reused, so both speeds
        /// read 0 for that tick. InternetGetConnectedState returning 0 means no connection; the
        /// result is copied into the shared general options.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                m_dlValue = m_dlCounter.NextSample().RawValue;
                m_ulValue = m_ulCounter.NextSample().RawValue;
            }
            catch
            {
                m_dlValue = m_dlValueOld;
                m_ulValue = m_ulValueOld;
            }

            m_dlSpeed = m_dlValue - m_dlValueOld;
            m_ulSpeed = m_ulValue - m_ulValueOld;

            m_dlValueOld = m_dlValue;
            m_ulValueOld = m_ulValue;
            
            int dwFlags = 0;

            if (Win32API.InternetGetConnectedState(ref dwFlags, 0) == 0)
            {
                m_isConnecting = false;
                ShareMonitor.Data.ShareOptions.General.IsConnecting = false;
            }
            else
            { 
                m_isConnecting = true;
                ShareMonitor.Data.ShareOptions.General.IsConnecting = true;
            }
        }

        /// <summary>
        /// Picks the fastest non-loopback adapter that is up. m_adapterSpeed is not cleared here,
        /// so on RefreshMonitoring an adapter replaces the current one only if it is faster.
        /// </summary>
        private void GetNetworkAdapterInfo()
        {
            try
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                for (int idx = 0; idx < networkInterfaces.Length; idx++)
                {
                    if (NetworkInterfaceType.Loopback != networkInterfaces[idx].NetworkInterfaceType
                        && OperationalStatus.Up == networkInterfaces[idx].OperationalStatus
                        && m_adapterSpeed < networkInterfaces[idx].Speed)
                    {
                        m_adapterSpeed = networkInterfaces[idx].Speed;
                        m_adapterName = networkInterfaces[idx].Description;
                    }
                }
            }
            catch
            {
                m_adapterSpeed = 0;
                m_adapterName = String.Empty;
            }
        }

        /// <summary>
        /// Stops the timer, chooses the adapter again, then rebuilds the counters and restarts the
        /// timer with a fresh baseline.
        /// </summary>
        public void RefreshMonitoring()
        {
            StopMonitoring();

            GetNetworkAdapterInfo();

            StartMonitoring();
        }
    }

    public class CPUUsage
    {
        PerformanceCounter PC;

        public CPUUsage()
        {
            PC = new PerformanceCounter();
            PC.CategoryName = "Processor";
            PC.CounterName = "% Processor Time";
            PC.InstanceName = "_Total";
        }

        public float UsedRate
        {
            // NextValue on a rate counter needs two samples, so the first read typically returns
            // 0.
            get { return PC.NextValue(); }
        }

        public bool IsProcessorExist
        {
            get
            {
                return PerformanceCounterCategory.Exists("Processor");
            }
        }
        
        /// <summary>
        /// The previous times start at zero, so the first VistaUsedRate read covers all time
        /// accumulated since the counters began.
        /// </summary>
        Win32API._FILETIME m_preIdleTime;
        Win32API._FILETIME m_preKernelTime;
        Win32API._FILETIME m_preUserTime;

        Win32API._FILETIME m_currentIdleTime;
        Win32API._FILETIME m_currentKernelTime;
        Win32API._FILETIME m_currentUserTime;

        /// <summary>
        /// Joins the two 32-bit halves of a FILETIME into one 64-bit count of 100-ns units.
        /// </summary>
        private static UInt64 Ticks(Win32API._FILETIME time)
        {
            return ((UInt64)time.dwHighDateTime << 32) + time.dwLowDateTime;
        }

        /// <summary>
        /// GetSystemTimes counts idle time inside kernel time, so busy = 100 − idle/(kernel + user)
        /// × 100. Idle 600, kernel 800 and user 200 give 100 − 60 = 40%. The previous times are
        /// updated on every read.
        /// </summary>
        public float VistaUsedRate
        {
            get
            {
                Win32API.GetSystemTimes(ref m_currentIdleTime, ref m_currentKernelTime, ref m_currentUserTime);

                UInt64 idle = Ticks(m_currentIdleTime) - Ticks(m_preIdleTime);

                UInt64 kernelAndUser = Ticks(m_currentKernelTime) - Ticks(m_preKernelTime) +
                    Ticks(m_currentUserTime) - Ticks(m_preUserTime);

                m_preIdleTime = m_currentIdleTime;
                m_preKernelTime = m_currentKernelTime;
                m_preUserTime = m_currentUserTime;

                // Two reads with no elapsed time would divide by zero, so 0 is returned instead.
                if (kernelAndUser == 0)
                    return 0;

                return (float)(100.0 - (float)(idle * 100.0) / kernelAndUser);
            }
        }
    }
    /// <summary>
    /// Computes a minimum required size as max(independent, dependent + coefficient × fileSize).
    /// The values are set only through write-only properties and default to 0.
    /// </summary>
    public class NotificationFormula
    { 
        private double m_minSizeIndependent;
        private double m_minSizeDependent;
        private double m_minSizeCoefficient;

        public double MinSizeIndependent
        {
            set { m_minSizeIndependent = value; }
        }

        public double MinSizeDependent
        {
            set { m_minSizeDependent = value; }
        }

        public double MinSizeCoefficient
        {
            set { m_minSizeCoefficient = value; }
        }

        /// <summary>
        /// With independent 200 MB, dependent 100 MB, coefficient 0.5 and a 300 MB file: 100 + 150
        /// = 250 MB, which exceeds 200 MB, so 250 MB is returned.
        /// </summary>
        public double MinRequired(long fileSize)
        {
            double required = m_minSizeDependent + m_minSizeCoefficient * fileSize;

            if (m_minSizeIndependent > required)
            {
                required = m_minSizeIndependent;
            }
            return required;
        }
    }
}
