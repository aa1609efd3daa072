/*
 * Tests for the monitor on its own: its executable, options file, performance data, and the
 * dialogs and panes that show alerts. The process tests start the built executable and look for
 * its main window by title with FindWindow, and they kill any process they start. The in-process
 * tests set the static ShareOptions sections, Monitor.Performance and dialog state, then inspect
 * controls found by walking the control trees. Because that state is static and shared, tests
 * restore what they change, and the Monitor collection runs them one at a time. WaitFor here
 * allows about 30 s: 150 rounds of 200 ms with messages pumped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.Files;
using ShareMonitor.Performance;
using ShareMonitor.UI;
using Xunit;

namespace ShareMonitor.Tests
{
    /// <summary>
    /// The monitor's own jobs, run one after another: they share its static options and
    /// performance data, and its windows.
    /// </summary>
    [Collection("Monitor")]
    public class MonitorJobTests
    {
        /// <summary>
        /// Window title used to find the monitor's main window.
        /// </summary>
        private const string Title = "Worksharing Monitor for Autodesk Revit 2027";
        /// <summary>
        /// The monitor executable is the assembly that defines Monitor.
        /// </summary>
        private static readonly string ExePath = typeof(Monitor).Assembly.Location;

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 150 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(200);
            }
            return condition();
        }

        [Fact]
        public void MonitorStartsWithACultureAndShowsItsWindow()
        {
            // No monitor window may exist beforehand; otherwise a leftover window would make the
            // later check pass.
            Assert.Equal(IntPtr.Zero, Win32API.FindWindow(null, Title));
            // The culture is passed as the only argument, just as the add-in commands pass it.
            using (Process monitor = Process.Start(ExePath, "de-DE"))
            {
                try
                {
                    Assert.True(WaitFor(() => IntPtr.Zero != Win32API.FindWindow(null, Title)));
                }
                finally
                {
                    // Killed in finally so that a failed wait still leaves no window for the next
                    // test.
                    monitor.Kill();
                }
            }
        }

        [Fact]
        public void RenamedCopyRefusesToStart()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // A copy of the install folder with the exe renamed; the copy keeps its log there.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(ExePath)))
                File.Copy(file, Path.Combine(folder, file == ExePath ? "Renamed.exe" : Path.GetFileName(file)));
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(folder, "Renamed.exe")) { UseShellExecute = false };
            // On Unix, .NET's temp path follows TMPDIR, so the copy's log ends up in the copied
            // folder, where the test looks for it.
            start.EnvironmentVariables["TMPDIR"] = folder;
            string log = Path.Combine(folder, WSMLog.LOGFILEPATH);

            using (Process copy = Process.Start(start))
            {
                try
                {
                    // Waits for a non-empty log, since the file can exist before its message is
                    // written.
                    Assert.True(WaitFor(() => File.Exists(log) && new FileInfo(log).Length > 0));
                    Assert.Contains("WorksharingMonitor cannot start under another file name.", File.ReadAllText(log));
                    // The renamed copy must show no main window.
                    Assert.Equal(IntPtr.Zero, Win32API.FindWindow(null, Title));
                }
                finally
                {
                    // The copy is killed only if it is still running, and the test waits for it to
                    // exit before deleting the folder it runs from.
                    if (!copy.HasExited)
                        copy.Kill();
                    copy.WaitForExit();
                    Directory.Delete(folder, true);
                }
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            // Flattens the tree depth first: each child, then all of its descendants.
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        [Fact]
        public void OptionsAreSavedAndReadBack()
        {
            // Values are saved, every one is then changed, and constructing ShareOptions reloads
            // the saved file into the static sections, so the asserts see the saved values.
            ShareOptions.General.IsOnTop = true;
            ShareOptions.General.IsDisappear = false;
            ShareOptions.General.Second = 12;
            ShareOptions.CentralFileAccess.IsShowRLFail = true;
            ShareOptions.SaveOptionSetting();

            ShareOptions.General.IsOnTop = false;
            ShareOptions.General.IsDisappear = true;
            ShareOptions.General.Second = 7;
            ShareOptions.CentralFileAccess.IsShowRLFail = false;
            new ShareOptions();

            Assert.True(ShareOptions.General.IsOnTop);
            Assert.False(ShareOptions.General.IsDisappear);
            Assert.Equal(12, ShareOptions.General.Second);
            Assert.True(ShareOptions.CentralFileAccess.IsShowRLFail);

            // The seconds apply only to balloons that disappear.
            ShareOptions.General.IsStay = true;
            // With IsStay set, the dialog's only NumericUpDown (the seconds) must be disabled.
            using (OptionsDlg options = new OptionsDlg())
            {
                Assert.False(All(options).OfType<NumericUpDown>().Single().Enabled);
            }
        }

        [Fact]
        public void PerformanceDialogShowsTheFiguresOfSystemPerformance()
        {
            Monitor.Performance = new SystemPerformance();
            // Execute returns while the dialog stays open, so the dialog is found among the open
            // forms.
            new PfmDlgController().Execute();
            SystemPerformDlg dialog = Application.OpenForms.OfType<SystemPerformDlg>().Single();
            try
            {
                Label[] labels = null;
                Assert.True(WaitFor(() =>
                {
                    // Labels on the pages of the panel's first control; the figures fill in later,
                    // so the wait lasts until a "Download: " line appears.
                    labels = dialog.SharedPanel.Controls[0].Controls.Cast<Control>()
                        .SelectMany(page => page.Controls.OfType<Label>()).ToArray();
                    return labels.Any(label => label.Text.StartsWith("Download: "));
                }));

                DiskUsage disk = Monitor.Performance.DiskUsage;
                // One label names the disk that DiskUsage reports, and its total and the physical
                // memory total must be positive.
                Assert.Contains(labels, label => label.Text.StartsWith("Free disk space (" + disk.DiskName + "): "));
                Assert.Contains(labels, label => label.Text.StartsWith("Free physical memory: "));
                Assert.True(disk.Total > 0);
                Assert.True(Monitor.Performance.PMUsage.PhysTotal > 0);
            }
            finally
            {
                dialog.Close();
            }
        }

        [Fact]
        public void DiskFloorFromTheDataFileRaisesTheLowDiskNotification()
        {
            // A new SystemPerformance means alerts from earlier tests are not counted.
            Monitor.Performance = new SystemPerformance();
            string dat = Path.GetTempFileName();
            // A waiting limit that is not a number is skipped like any other unreadable line.
            File.WriteAllText(dat, "WAITINGTIMELIMIT soon\nDiskSpaceConstants 900000000 0 2\n");
            // A token that is never cancelled lets ReadFile read the whole file.
            new IniFile(dat).ReadFile(new CancellationToken(false));

            // Runs about 6 s of timer ticks; with an interval of 500 ms that is 6000 / 500 = 12
            // calls to Refresh.
            for (int tick = 0; tick < 6000 / ShareOptions.General.Interval; tick++)
            {
                Monitor.Performance.Refresh();
            }

            // Exactly one disk-space alert, with the short text "Low disk space".
            Alert alert = Assert.Single(Monitor.Performance.Alerts, a => AlertType.DiscSpace == a.Type);
            Assert.Equal("Low disk space", alert.ShortString);
        }

        [Fact]
        public void GrantBalloonShowsItsTextOnlyWhenTheOptionsAllowIt()
        {
            // Balloons show while the main window is not active.
            System.Reflection.FieldInfo active = typeof(MainForm).GetField("s_isActive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The static flag is set through reflection because balloons are shown only while the
            // main window is inactive.
            active.SetValue(null, false);
            // The option is saved here and restored in finally, since it is shared static state.
            bool allowed = ShareOptions.EditingRequests.IsShowGrantDeny;
            try
            {
                ShareOptions.EditingRequests.IsShowGrantDeny = false;
                // With the option off, adding a granted-or-denied record must open no balloon
                // form.
                BalloonMessagesDlg.AddWarningRecord(new BalloonMessageRecord(BalloonMessageType.GrantedOrDenied, null, "bob granted", string.Empty, string.Empty, 7));
                Assert.Empty(Application.OpenForms.OfType<BalloonMessagesDlg>());

                ShareOptions.EditingRequests.IsShowGrantDeny = true;
                BalloonMessagesDlg.AddWarningRecord(new BalloonMessageRecord(BalloonMessageType.GrantedOrDenied, null, "bob granted", string.Empty, string.Empty, 7));
                BalloonMessagesDlg balloon = Assert.Single(Application.OpenForms.OfType<BalloonMessagesDlg>());
                // Exactly one visible label carries the message text.
                Label text = Assert.Single(balloon.Controls.OfType<Label>(), label => label.Visible);
                Assert.Equal("bob granted", text.Text);

                // Closing by message type and the record's id, 7, must remove the balloon form.
                BalloonMessagesDlg.CloseBalloonMessage(BalloonMessageType.GrantedOrDenied, 7);
                Assert.Empty(Application.OpenForms.OfType<BalloonMessagesDlg>());
            }
            finally
            {
                ShareOptions.EditingRequests.IsShowGrantDeny = allowed;
                active.SetValue(null, true);
            }
        }

        [Fact]
        public void NotificationHistoryShowsTheDetailOfTheSelectedAlert()
        {
            // The history dialog reads this static list, which is cleared in finally so other
            // tests start empty.
            NotificationHistoryDlg.m_alerts.Add(new Alert("No file", "older") { Type = AlertType.NoFile, Time = DateTime.Now.AddHours(-1) });
            NotificationHistoryDlg.m_alerts.Add(new Alert("No file", "newer") { Type = AlertType.NoFile, Time = DateTime.Now });
            try
            {
                using (NotificationHistoryDlg history = new NotificationHistoryDlg())
                {
                    // Selecting index 1 must show the older alert, so the list puts the newer
                    // alert first.
                    All(history).OfType<GListBox>().Single().SelectedIndex = 1;
                    Assert.Equal("older", All(history).OfType<RichTextBox>().Single().Text);
                }
            }
            finally
            {
                NotificationHistoryDlg.m_alerts.Clear();
            }
        }

        [Fact]
        public void FileAlertThatComesWhileTheNetworkIsDownIsGreyed()
        {
            NotificationPanel pane = new NotificationPanel();
            // The network alert is added first and the file alert after it; the item asserted at
            // index 0 is the file alert, which comes while the network is down.
            pane.AddItem(new Alert("Network", "down") { Type = AlertType.DisNetworkNoPage });
            pane.AddItem(new Alert("No file", "closed") { Type = AlertType.NoFile });

            Assert.True(((GListBox.GListBoxItem)All(pane).OfType<GListBox>().Single().Items[0]).IsGray);
        }

        /// <summary>
        /// Empty subclass used to check that a column's cell template accepts derived cell types.
        /// </summary>
        private class LaterWaitingCell : STCWaitingCell { }

        [Fact]
        public void ColumnsTakeSubclassesOfTheirCellsAndCellsCloneWithTheirTag()
        {
            new STCWaitingColumn().CellTemplate = new LaterWaitingCell();
            // A cell of an unrelated type is rejected with InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new STCWaitingColumn().CellTemplate = new DataGridViewTextBoxCell());

            // Clone must carry over the cell's Tag.
            Assert.Equal("row", ((DataGridViewCell)new TimeSpanCell { Tag = "row" }.Clone()).Tag);
        }

        [Fact]
        public void AboutDialogNamesTheReleaseAndBuild()
        {
            using (AboutDialog about = new AboutDialog())
            {
                // The dialog is shown before its title and labels are read.
                about.Show();
                Assert.Equal("About the Monitor 2027", about.Text);
                Label first = about.Controls.OfType<Label>().Single(label => label.Text.StartsWith("Worksharing Monitor 2027"));
                // The first label must contain the assembly version as the build number.
                Assert.Contains("Build: " + typeof(Monitor).Assembly.GetName().Version, first.Text);
            }
        }
    }
}
