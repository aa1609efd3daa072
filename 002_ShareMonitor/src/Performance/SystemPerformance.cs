/*
 * Polls system resources on a tick schedule and keeps a list of alerts for network loss, low
 * virtual and physical memory and low disk space. Refresh counts ticks and runs each check when
 * the count reaches a multiple of its period, with periods in ticks derived from
 * ShareOptions.General.Interval. Each check builds a fresh Alert, adds it when the condition holds
 * and no equal alert is listed, or marks the listed one Update when the condition clears.
 * ClearAlerts drops alerts whose Status is Close. FileSize feeds the memory and disk thresholds.
 */
using System;
using System.Collections.Generic;
using ShareMonitor.Data;
using ShareMonitor.Properties;

namespace ShareMonitor.Performance
{ 
    public class SystemPerformance
    {
        /// <summary>
        /// Reset to 0 after each disk check, which restarts all three schedules together.
        /// </summary>
        private int m_tickCount;
        private long m_fileSize;

        /// <summary>
        /// Alerts returns this same list, so callers see and change the live entries.
        /// </summary>
        private List<Alert> m_alerts;

        private DiskUsage m_diskUsage = new DiskUsage();
        public DiskUsage DiskUsage
        {
            get { return m_diskUsage; }
        }

        private PMUsage m_pmUsage = new PMUsage();
        public PMUsage PMUsage
        {
            get { return m_pmUsage; }
        }

        private VMUsage m_vmUsage = new VMUsage();
        public VMUsage VMUsage
        {
            get { return m_vmUsage; }
        }


        private NetUsage m_netUsage = new NetUsage();
        public NetUsage NetUsage
        {
            get { return m_netUsage; }
        }

        private CPUUsage m_cpuUsage = new CPUUsage();
        public CPUUsage CPUUsage
        {
            get { return m_cpuUsage; }
        }

        public long FileSize
        {
            get { return m_fileSize; }
            set { m_fileSize = value; }
        }

        public List<Alert> Alerts
        {
            get { return m_alerts; }
        }

        public SystemPerformance()
        {
            m_alerts = new List<Alert>();
        }

        public void ClearAlerts()
        {
            try
            {
                // RemoveAt shifts later items down, so i is stepped back to examine the item that
                // moved into the removed slot.
                for (int i = 0; i < m_alerts.Count; i++)
                {
                    if (RecordStatus.Close == m_alerts[i].Status)
                    {
                        m_alerts.RemoveAt(i);
                        i--;
                    }
                }
            }
            catch (Exception )
            {
            }
        }

        public void Refresh()
        {
            // Example: Interval 500 gives periods of 2 ticks for the network, 6 for memory and 12
            // for disk; 12 is a multiple of both others, so the reset at the disk check keeps them
            // aligned.
            m_tickCount++;

            ///////Each second detect

            //Check net
            if (0 == (this.m_tickCount % (1000 / ShareOptions.General.Interval)))
            {
                string partInfo;
                if (CommonSetting.HasTabPage)
                {
                    partInfo = Resources.DisconnectedPart;
                }
                else
                {
                    partInfo = string.Empty;
                }

                string detail = string.Format(
                    Resources.DisconnectDetail,
                    partInfo);

                Alert netError = new Alert(
                    Resources.Disconnect,
                    detail);
                netError.IsNotice = false;
                // The alert type follows whether a tab page exists, as the detail text does.
                netError.Type = CommonSetting.HasTabPage ? AlertType.DisNetworkHasPage : AlertType.DisNetworkNoPage;
                netError.Status = RecordStatus.New;

                //Check net
                if (!m_netUsage.IsConnecting)
                {
                    // IndexOf compares with Alert's Equals, so the fresh alert is added only when
                    // no listed entry equals it.
                    if (-1 == m_alerts.IndexOf(netError))
                    {
                        m_alerts.Add(netError);
                    }
                }
                else
                {
                    if (-1 != m_alerts.IndexOf(netError))
                    {
                        // On reconnection the listed alert is not removed but marked Update.
                        m_alerts[m_alerts.IndexOf(netError)].Status = RecordStatus.Update;
                    }
                }
            }

            //Each 3 seconds check PM and VM
            if (0 == (this.m_tickCount % (3000 / ShareOptions.General.Interval)))
            {
                // Both checks run on every pass so their free and desired values are fresh for the
                // messages below, even when only one is low.
                bool lowPM = m_pmUsage.CheckPM(m_fileSize);
                bool lowVM = m_vmUsage.CheckVM(m_fileSize);

                // Messages are built only when at least one free reading and both totals are above
                // zero, which skips readings that came back as zero.
                if (m_vmUsage.VirtualFree > 0.1 || m_pmUsage.PhysFree > 0.1)
                {
                    if (m_pmUsage.PhysTotal > 0.1 && m_vmUsage.VirtualTotal > 0.1)
                    {
                        string vmValue = string.Empty;
                        // Bytes to whole megabytes, truncated: 1,572,864,000 bytes gives 1500.
                        vmValue = ((long)(m_vmUsage.VirtualFree / 1048576.0)).ToString() + Resources.MB;

                        string vmDesired = string.Empty;
                        vmDesired = ((long)(m_vmUsage.VirtualDesired / 1048576.0)).ToString() + Resources.MB;

                        string vm_detail = string.Format(Resources.LowVMDetail, vmValue, vmDesired);
                        Alert low_vm = new Alert(Resources.LowVMShort, vm_detail);
                        low_vm.IsNotice = false;
                        low_vm.Type = AlertType.VMemery;
                        low_vm.Status = RecordStatus.New;

                        if (lowVM)
                        {
                            if (-1 == m_alerts.IndexOf(low_vm))
                            {
                                m_alerts.Add(low_vm);
                            }
                        }
                        else
                        {
                            if (-1 != m_alerts.IndexOf(low_vm))
                            {
                                m_alerts[m_alerts.IndexOf(low_vm)].Status = RecordStatus.Update;
                            }
                        }


                        string pmValue = string.Empty;
                        pmValue = ((long)(m_pmUsage.PhysFree / 1048576.0)).ToString() + Resources.MB;

                        string pmDesired = string.Empty;
                        pmDesired = ((long)(m_pmUsage.PhysDesired / 1048576.0)).ToString() + Resources.MB;

                        string pm_detail = string.Format(Resources.LowPMDetail, pmValue, pmDesired);
                        // low_vm is reused for the physical-memory alert.
                        low_vm = new Alert(Resources.LowPMShort, pm_detail);
                        low_vm.IsNotice = false;
                        low_vm.Type = AlertType.PMemery;
                        low_vm.Status = RecordStatus.New;

                        if (lowPM)
                        {
                            if (-1 == m_alerts.IndexOf(low_vm))
                            {
                                m_alerts.Add(low_vm);
                            }
                        }
                        else
                        {
                            if (-1 != m_alerts.IndexOf(low_vm))
                            {
                                m_alerts[m_alerts.IndexOf(low_vm)].Status = RecordStatus.Update;
                            }
                        }
                    }
                }
            }

            //Each 6 seconds check disc usage
            if (0 == (this.m_tickCount % (6000 / ShareOptions.General.Interval)))
            {
                bool result2 = m_diskUsage.CheckDisk(m_fileSize);

                string discSpace = string.Empty;
                // Long integer division truncates to whole megabytes.
                discSpace = (m_diskUsage.Free / 1048576L).ToString() + Resources.MB;

                string discSpaceDesired = string.Empty;
                discSpaceDesired = (m_diskUsage.Desired / 1048576L).ToString() + Resources.MB;

                string discName = m_diskUsage.DiskName;
                string detail = string.Format(Resources.LowDiscSpaceDetail, discName, discSpace, discSpaceDesired);
                Alert lowSpace = new Alert(Resources.LowDiscSpace, detail);
                lowSpace.IsNotice = false;
                lowSpace.Type = AlertType.DiscSpace;
                lowSpace.Status = RecordStatus.New;

                if (result2)
                {
                    if (-1 == m_alerts.IndexOf(lowSpace))
                    {
                        m_alerts.Add(lowSpace);
                    }
                }
                else
                {
                    if (-1 != m_alerts.IndexOf(lowSpace))
                    {
                        m_alerts[m_alerts.IndexOf(lowSpace)].Status =
                            RecordStatus.Update;
                    }
                }

                // Happens only on the disk-check tick, the longest period.
                m_tickCount = 0;
            }
        }

        public bool Close()
        {
            // Always returns true.
            return true;
        }
    }
}
