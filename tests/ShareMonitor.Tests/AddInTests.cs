/*
 * Tests that drive the add-in assemblies through host API objects, as the host would. The two
 * command assemblies are loaded under extern aliases, so their identically named
 * WorksharingCommand types can sit side by side. StartedWith points the registry install location
 * at a temp folder whose script records its arguments, so a test can read the culture a command
 * launched the monitor with. The document tests build a MainForm in this process, raise host
 * document events through the ExternalApplication, and poll with WaitFor while pumping messages
 * until the monitor's link set shows the change. Registry values, console output and monitor
 * processes are restored or killed in finally blocks, and the Monitor collection keeps these tests
 * from running alongside the other monitor tests.
 */
extern alias Command001;
extern alias Command003;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using ShareMonitor.Data;
using ShareMonitor.Performance;
using ShareMonitor.UI;
using WorkSharingLib;
using Xunit;
using Application = System.Windows.Forms.Application;
using Result = Autodesk.Revit.UI.Result;
using App001 = Command001::WorksharingCommand.WorksharingApp;
using Command003Class = Command003::WorksharingCommand.WorksharingCommand;
using Command001Class = Command001::WorksharingCommand.WorksharingCommand;

namespace ShareMonitor.Tests
{
    /// <summary>
    /// The add-ins as the host runs them, through the host API stand-in.
    /// </summary>
    [Collection("Monitor")]
    public class AddInTests
    {
        /// <summary>
        /// Key whose InstallLocation value the commands read to find the monitor; tests overwrite
        /// it or delete it and then put back what was there.
        /// </summary>
        private const string KeyPath = @"SOFTWARE\Autodesk\Revit\Worksharing Monitor for Autodesk Revit 2027";

        /// <summary>
        /// Polls up to 100 times at 100 ms (about 10 s) and pumps Windows Forms messages each
        /// round, so window messages between the add-in and the monitor get handled while the test
        /// waits.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            // The condition is checked once more after the loop, so success on the last round
            // still counts.
            return condition();
        }

        /// <summary>
        /// The commands map this language to a culture string, for example German to "de-DE".
        /// </summary>
        private static UIApplication Host(LanguageType language)
        {
            return new UIApplication(new Autodesk.Revit.ApplicationServices.Application { VersionNumber = "2027", Language = language });
        }

        /// <summary>
        /// Installs a monitor that records its command line in a folder of its own, runs the
        /// action, and gives back what the monitor was started with (null when it was not).
        /// </summary>
        private static string StartedWith(Action start)
        {
            // A fresh folder per call keeps an args.txt from an earlier run from being read as
            // this run's result.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(folder, "WorksharingMonitor.exe");
            // Shell script that writes its own arguments into args.txt beside itself; that file's
            // content is the command line the command passed.
            File.WriteAllText(exe, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            // The script is marked executable, and the test waits for chmod to finish before
            // anything can try to start it.
            Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
            RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath);
            // Null when the machine has no value yet; the finally block uses this to choose
            // between deleting the value and restoring it.
            object installed = key.GetValue("InstallLocation");
            key.SetValue("InstallLocation", folder + "/");
            try
            {
                // The action runs only after InstallLocation points at the script folder, so any
                // monitor it starts is the script.
                start();
                string args = Path.Combine(folder, "args.txt");
                // The file can exist before the script has written to it, so the wait is for
                // non-empty content.
                WaitFor(() => File.Exists(args) && File.ReadAllText(args).Length > 0);
                // Null rather than an exception when nothing was started, so the caller's
                // Assert.Equal reports the mismatch.
                return File.Exists(args) ? File.ReadAllText(args).Trim() : null;
            }
            finally
            {
                // Leaves the value as it was found: deleted if it was absent before, otherwise set
                // back to the saved value.
                if (null == installed)
                    key.DeleteValue("InstallLocation");
                else
                    key.SetValue("InstallLocation", installed);
                key.Close();
            }
        }

        [Fact]
        public void BoundCommandStartsTheMonitorInTheHostLanguage()
        {
            // OnStartup must register exactly one command binding, the one for
            // ID_WORKSHARING_MONITOR.
            UIControlledApplication uiControlled = new UIControlledApplication(new ControlledApplication());
            Assert.Equal(Result.Succeeded, new App001().OnStartup(uiControlled));
            AddInCommandBinding binding = Assert.Single(uiControlled.CommandBindings);
            Assert.Equal("ID_WORKSHARING_MONITOR", binding.CommandId.Name);

            // Raising the binding's Executed event with a German host must start the monitor with
            // "de-DE".
            Assert.Equal("de-DE", StartedWith(() => binding.RaiseExecuted(Host(LanguageType.German))));
        }

        [Fact]
        public void RibbonCommandStartsTheMonitorAndIsAvailable()
        {
            Command003Class command = new Command003Class();
            string message = string.Empty;
            Result result = Result.Cancelled;

            // Execute runs inside the lambda so it happens while the temp install location is in
            // place; its result is captured for the next assertion.
            Assert.Equal("ja-JP", StartedWith(() => result = command.Execute(
                new ExternalCommandData { Application = Host(LanguageType.Japanese) }, ref message, new ElementSet())));
            Assert.Equal(Result.Succeeded, result);
            // The command is available even with an empty category set.
            Assert.True(command.IsCommandAvailable(Host(LanguageType.Japanese), new CategorySet()));
        }

        [Fact]
        public void LanguageWithoutACultureFallsBackToEnglish()
        {
            // A cast value that names no language must give "en-US" in both command assemblies.
            Assert.Equal("en-US", new Command001Class().GetCultureString((LanguageType)99));
            Assert.Equal("en-US", new Command003Class().GetCultureString((LanguageType)99));
        }

        private static Process[] MonitorsBesideTheAddIn()
        {
            // The path the test build gives the monitor executable: the folder of the 003 command
            // assembly.
            string exe = Path.Combine(Path.GetDirectoryName(typeof(Command003Class).Assembly.Location), "WorksharingMonitor.exe");
            return Process.GetProcesses().Where(p =>
            {
                // Reads each process's Linux command line from /proc; a process that has exited or
                // cannot be read throws and is left out.
                try { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains(exe); }
                catch (Exception) { return false; }
            }).ToArray();
        }

        [Fact]
        public void MissingInstallKeyFailsAndWritesTheJournalWhileTheRibbonCommandUsesItsOwnFolder()
        {
            // Creating the key first means DeleteSubKeyTree finds it and does not throw, and any
            // existing value is kept for later.
            RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath);
            object installed = key.GetValue("InstallLocation");
            Registry.LocalMachine.DeleteSubKeyTree(KeyPath);
            // The command writes its journal message to Console.Out, so output goes to a
            // StringWriter for the duration of the test.
            TextWriter console = Console.Out;
            StringWriter journal = new StringWriter();
            Console.SetOut(journal);
            try
            {
                // With no install key, the 001 command returns Failed.
                Assert.Equal(Result.Failed, new Command001Class().Execute(Host(LanguageType.German)));
                string message = string.Empty;
                // The 003 command still returns Succeeded, because it starts the monitor from its
                // own folder.
                Assert.Equal(Result.Succeeded, new Command003Class().Execute(
                    new ExternalCommandData { Application = Host(LanguageType.German) }, ref message, new ElementSet()));
                // The test build puts the monitor beside the add-in, and 003 starts it from there.
                Assert.True(WaitFor(() => 0 < MonitorsBesideTheAddIn().Length));
            }
            finally
            {
                Console.SetOut(console);
                // Monitors started here are killed so that later tests find no monitor window.
                foreach (Process monitor in MonitorsBesideTheAddIn())
                    monitor.Kill();
                // A value is written back only if one existed before; otherwise the key stays
                // deleted.
                if (null != installed)
                    Registry.LocalMachine.CreateSubKey(KeyPath).SetValue("InstallLocation", installed);
            }
            // Checked after the console is restored, against the journal text the failing command
            // wrote.
            Assert.Contains("Failed to read registry 'HKEY_LOCAL_MACHINE/SOFTWARE/Autodesk/Revit/Worksharing Monitor for Autodesk Revit 2027'", journal.ToString());
        }

        [Fact]
        public void DocumentsCompareByDocumentOrIdAndKeepTheirPathWithoutACentral()
        {
            // A document that has no central path keeps its own path.
            RevitDoc single = new RevitDoc(new Document { PathName = "/data/Tower.rvt" });

            Assert.Equal("/data/Tower.rvt", single.PathName);
            // RevitDoc values with different ids are unequal, and a RevitDoc made from an id
            // equals the one made from a document with that id.
            Assert.NotEqual(new RevitDoc("1"), new RevitDoc("2"));
            Assert.Equal(single, new RevitDoc(single.DocumentId));
        }

        [Fact]
        public void PathsCompareWithoutCase()
        {
            // ComparePath is a private instance method, so it is reached through reflection.
            MethodInfo comparePath = typeof(ExternalApplication).GetMethod("ComparePath", BindingFlags.NonPublic | BindingFlags.Instance);
            ExternalApplication addIn = new ExternalApplication();

            // Paths that differ only in case are equal; paths in different folders are not.
            Assert.True((bool)comparePath.Invoke(addIn, new object[] { "/Projects/Tower.RVT", "/projects/tower.rvt" }));
            Assert.False((bool)comparePath.Invoke(addIn, new object[] { "/local/Tower.rvt", "/projects/Tower.rvt" }));
        }

        /// <summary>
        /// A monitor window in this process, joined as the monitor joins it.
        /// </summary>
        private static MainForm StartMonitor(Monitor monitor)
        {
            // The options, link set and static performance data are assigned before the MainForm
            // is built.
            monitor.Options = new ShareOptions();
            monitor.LinkSet = new RevitSharingSet();
            Monitor.Performance = new SystemPerformance();
            // The add-in's window and then the monitor's reach the display before anything is sent.
            Application.DoEvents();
            MainForm mainForm = new MainForm(monitor);
            mainForm.Show();
            // Waits until a top-level window with the monitor's title exists.
            Assert.True(WaitFor(() => IntPtr.Zero != ShareMonitor.Win32API.FindWindow(null, "Worksharing Monitor for Autodesk Revit 2027")));
            return mainForm;
        }

        private static bool IsOpen(Monitor monitor, string central, string local)
        {
            // A link counts as open when a record with both paths is present and not closed;
            // closed records can stay in the set.
            return monitor.LinkSet.LinkSet.Any(link => central == link.CentralFile && local == link.LocalFile
                && RecordStatus.Close != link.RecordStatus);
        }

        private static Document Workshared(string central, string path)
        {
            // A workshared document with a central path, its own path and an active view with a
            // fresh unique id.
            return new Document
            {
                IsWorkshared = true,
                WorksharingCentralModelPath = new ModelPath(central),
                PathName = path,
                ActiveView = new Autodesk.Revit.DB.View { UniqueId = Guid.NewGuid().ToString() }
            };
        }

        [Fact]
        public void OpenedDocumentsReachTheMonitorAndCloseThere()
        {
            Monitor monitor = new Monitor();
            ControlledApplication host = new ControlledApplication();
            ExternalApplication addIn = new ExternalApplication();
            // The monitor window exists before the add-in starts, so document events happen with a
            // monitor already running.
            using (MainForm mainForm = StartMonitor(monitor))
            {
                addIn.OnStartup(new UIControlledApplication(host));
                Document local = Workshared("/projects/Tower.rvt", "/local/Tower_alice.rvt");
                // A central file opened directly: its path equals the central path, and the
                // monitor lists it with an empty local file.
                Document central = Workshared("/projects/Hall.rvt", "/projects/Hall.rvt");

                host.RaiseDocumentOpened(local);
                host.RaiseDocumentOpened(central);
                Assert.True(WaitFor(() => IsOpen(monitor, "/projects/Tower.rvt", "/local/Tower_alice.rvt")));
                Assert.True(WaitFor(() => IsOpen(monitor, "/projects/Hall.rvt", string.Empty)));

                // The central file saved as a local file: the old link closes, the new one opens.
                central.PathName = "/local/Hall_alice.rvt";
                // The path changes first and then SavedAs is raised; the central-only link closes
                // and a link with the new local path opens.
                host.RaiseDocumentSavedAs(central);
                Assert.True(WaitFor(() => IsOpen(monitor, "/projects/Hall.rvt", "/local/Hall_alice.rvt")));
                Assert.False(IsOpen(monitor, "/projects/Hall.rvt", string.Empty));

                host.RaiseDocumentClosing(local);
                Assert.True(WaitFor(() => !IsOpen(monitor, "/projects/Tower.rvt", "/local/Tower_alice.rvt")));

                // OnShutdown closes the links that are still open.
                addIn.OnShutdown(new UIControlledApplication(host));
                Assert.True(WaitFor(() => !IsOpen(monitor, "/projects/Hall.rvt", "/local/Hall_alice.rvt")));
                mainForm.Close();
            }
        }

        [Fact]
        public void MonitorStartedLaterGetsTheOpenDocumentsAndDropsThemWhenTheHostIsGone()
        {
            Monitor monitor = new Monitor();
            ControlledApplication host = new ControlledApplication();
            ExternalApplication addIn = new ExternalApplication();
            // The add-in starts and a document opens before any monitor window exists.
            addIn.OnStartup(new UIControlledApplication(host));
            host.RaiseDocumentOpened(Workshared("/projects/Tower.rvt", "/local/Tower_bob.rvt"));

            using (MainForm mainForm = StartMonitor(monitor))
            {
                // The monitor opened later must still receive the document that was already open.
                Assert.True(WaitFor(() => IsOpen(monitor, "/projects/Tower.rvt", "/local/Tower_bob.rvt")));

                // The host ends without OnShutdown: its window goes, and the monitor closes the link.
                ((Form)typeof(ExternalApplication).GetField("m_invisibleForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(addIn)).Dispose();
                Assert.True(WaitFor(() => !IsOpen(monitor, "/projects/Tower.rvt", "/local/Tower_bob.rvt")));
                mainForm.Close();
            }
        }
    }
}
