/*
 * Holds the monitor session's state and drives its lifetime. Run builds the options, the
 * sharing-link set and the performance tracker, loads the saved set, prepares date patterns and
 * then blocks in the main form. Refresh feeds the largest linked file size to the performance
 * tracker and refreshes both trackers. Close raises a static closed flag, saves options and closes
 * both trackers. The performance object and the flag are static, so the whole process shares them.
 */
using ShareMonitor.Data;
using ShareMonitor.Files;
using ShareMonitor.Performance;
using ShareMonitor.UI;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ShareMonitor
{
    public class Monitor
    {
        #region Members
        private ShareOptions m_options = null;
        private RevitSharingSet m_linkSet = null;
        private static SystemPerformance m_performance = null;
        /// <summary>
        /// Set by Close and never cleared, so once Close has run, IsClosed stays true for the rest
        /// of the process.
        /// </summary>
        private static bool s_isClosed = false;
        #endregion

        #region Properties
        public ShareOptions Options
        {
            get { return m_options; }
            set { m_options = value; }
        }

        /// <summary>
        /// Culture taken from the command line. It stays null when no argument was given or the
        /// name failed to parse, and it seeds ShareOptions in Initialization.
        /// </summary>
        public CultureInfo ParentCulture
        {
            get;
            set;
        }

        public RevitSharingSet LinkSet
        {
            get { return m_linkSet; }
            set { m_linkSet = value; }
        }

        public static SystemPerformance Performance
        {
            get { return m_performance; }
            set { m_performance = value; }
        }

        public static bool IsClosed
        {
            get { return s_isClosed; }
        }
        #endregion
       
        #region Public Methods

        /// <summary>
        /// Blocks until the main form closes; exceptions from the modal loop are written to the log
        /// so the form is still disposed.
        /// </summary>
        public void Run()
        {
            // Initialization runs outside the try block, so its exceptions reach Main instead of
            // being logged here.
            Initialization();
            using (MainForm mainform = new MainForm(this))
            {
                try
                {
                    mainform.ShowDialog();
                }
                catch (Exception e)
                {
                    WSMLog.writeLog("Error happened in Run() because of " + e.ToString() + ".");
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each call replaces all three members with new instances. The saved set is read from
        /// WorksharingMonitor.dat in the install folder with a token that cannot be cancelled. The
        /// method returns true in every case.
        /// </summary>
        private bool Initialization()
        {
            // Initialize ShareOptions.
            m_options = new ShareOptions(ParentCulture);
            // Initialize RevitLinkSet.
            m_linkSet = new RevitSharingSet();
            // Initialize SystemPerforamance.
            m_performance = new SystemPerformance();

            string pathSetStore = ShareOptions.InstallPath + "WorksharingMonitor.dat";
            IniFile handle = new IniFile(pathSetStore);
            handle.ReadFile(new CancellationToken(false));

            Utility.SetDatePattern();
            return true;
        }

        public bool Refresh()
        {
            // Keeps the largest single size in bytes across every link's central and local file.
            // For example, a 40 MB central file and a 55 MB local file yield 55 MB.
            long fileSize = 0;
            foreach (SharingLink session in m_linkSet.LinkSet)
            {
                try
                {
                    // Empty paths are skipped. A missing or unreadable file throws from Length and
                    // is swallowed, so it adds nothing to the maximum.
                    if (string.Empty != session.CentralFile)
                    {
                        FileInfo fileInfo = new FileInfo(session.CentralFile);
                        if (fileInfo.Length > fileSize)
                        {
                            fileSize = fileInfo.Length;
                        }
                    }
                }
                catch
                {

                }
                try
                {
                    if (string.Empty != session.LocalFile)
                    {
                        FileInfo fileInfo = new FileInfo(session.LocalFile);
                        if (fileInfo.Length > fileSize)
                        {
                            fileSize = fileInfo.Length;
                        }
                    }
                }
                catch
                {

                }
            }
            // The size is set before the performance data is refreshed, and the link set is
            // refreshed last.
            m_performance.FileSize = fileSize;
            m_performance.Refresh();
            m_linkSet.Refresh();
            return true;
        }

        public bool Close()
        {
            // The flag is raised before anything is saved or closed, so code polling IsClosed sees
            // the shutdown from its start.
            s_isClosed = true;
            // Save set in file and free resource of options.
            ShareOptions.SaveOptionSetting();
            bool setOK = m_linkSet.Close();

            bool perfOK = m_performance.Close();

            if (!setOK && perfOK)
            {
                MessageBox.Show(Properties.Resources.CloseFail);
            }
            // Both trackers are always closed. The result is true only when both report success.
            return setOK && perfOK;
        }
        #endregion
    }
}
