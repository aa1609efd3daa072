/*
 * Application entry point. It refuses to run under a renamed executable and allows one copy per
 * Windows session and executable path. Otherwise it starts a Monitor, with a UI culture taken from
 * the first argument if one is given. When an earlier copy with the same path is found, its window
 * is brought forward and this process ends. Startup and session exceptions are logged and shown,
 * and the log is closed in finally.
 */
using ShareMonitor.Data;
using ShareMonitor.UI;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ShareMonitor
{
    static class MainApplication
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // The running file name must equal the assembly name plus the EXE resource string,
                // compared ignoring case.
                if (string.Compare(Path.GetFileName(Application.ExecutablePath),
                    MethodBase.GetCurrentMethod().DeclaringType.Assembly.GetName().Name + Properties.Resources.EXE, true) != 0)
                {
                    string strInfo = String.Format(Properties.Resources.Failtolaunch,
                        MethodBase.GetCurrentMethod().DeclaringType.Assembly.GetName().Name);
                    WSMLog.writeLog(strInfo);
                    // The log is closed before Environment.Exit, because the finally block below
                    // does not run when the process exits from inside this try block.
                    WSMLog.closeSW();
                    MessageBox.Show(strInfo);
                    Environment.Exit(0);
                }
                Process instance = GetRunningInstance();
                if (null == instance)//only one instance
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Monitor monitor = new Monitor();
                    if (0 != args.Length)
                    {
                        // An unknown culture name throws from the CultureInfo constructor. The
                        // error is logged, and the monitor starts with ParentCulture unset.
                        string culture = args[0];
                        try
                        {
                            CultureInfo cul = new CultureInfo(culture);
                            monitor.ParentCulture = cul;
                        }
                        catch (Exception exp)
                        {
                            WSMLog.writeLog(exp.Message);
                        }
                    }
                    monitor.Run();
                }
                else
                {
                    WSMLog.writeLog("Activate existing running instance.");
                    ActivateRunningInstance(instance);
                }
            }
            catch (Exception exp)
            {
                // Out-of-memory failures get an extra localized message first. Every exception is
                // then logged and shown with its stack trace.
                OutOfMemoryException nmex = exp as OutOfMemoryException;
                if (null != nmex)
                {
                    MessageBox.Show(Properties.Resources.MemoryException);
                }
                WSMLog.writeLog(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message + exp.StackTrace);
            }
            finally
            {
                WSMLog.closeSW();
            }
        }

        /// <summary>
        /// Returns a process in the current session with the same process name whose main module
        /// has exactly the same path as this one, or null. Same-named programs from other paths are
        /// logged and left running. A failure anywhere in the scan also yields null, so startup
        /// carries on as the only instance.
        /// </summary>
        public static Process GetRunningInstance()
        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);
                foreach (Process process in processes)
                {
                    if (process.SessionId != currentProcess.SessionId)
                    {
                        WSMLog.writeLog($"Igore running worksharing monitor-{process.Id} in another session-{process.SessionId}, " +
                            $"who is different from current session-{currentProcess.SessionId}.");
                        continue;
                    }
                    if (process.Id == currentProcess.Id)
                        continue;
                    // Reading MainModule can throw for processes this user cannot inspect; such a
                    // process is logged and skipped, and the scan goes on.
                    string anotherPath;
                    try
                    {
                        anotherPath = process.MainModule?.FileName;
                    }
                    catch (Exception e)
                    {
                        WSMLog.writeLog($"Skip process-{process.Id}: " + e.Message);
                        continue;
                    }
                    string myPath = currentProcess.MainModule?.FileName;
                    WSMLog.writeLog("Found another one already running, see details!");
                    WSMLog.writeLog($"Details - another({process.Id}.{anotherPath}) VS me({currentProcess.Id}.{myPath})");
                    // The first process whose path matches exactly is returned, and the scan stops
                    // there.
                    if ((myPath == anotherPath))
                    {
                        WSMLog.writeLog("Exit myself!");
                        return process;
                    }
                    WSMLog.writeLog("Keep both!");
                }
            }
            catch (Exception e)
            {
                WSMLog.writeLog("Error happened in GetRunningInstance() because of " + e.ToString() + ".");
            }
            return null;
        }

        /// <summary>
        /// Works through the other process's main window handle: it first asks for the window to be
        /// shown, then brings it to the foreground.
        /// </summary>
        public static void ActivateRunningInstance(Process instance)
        {
            Win32API.ShowWindowAsync(instance.MainWindowHandle, 1);
            Win32API.SetForegroundWindow(instance.MainWindowHandle);
        }
    }
}
